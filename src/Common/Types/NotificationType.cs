/*
 * Sorts a task as General or Personal; task lists can filter by it.
 */
namespace Sellerix.Notification.Common.Types
{
	public enum NotificationType
	{
		General,
		Personal
	}
}
