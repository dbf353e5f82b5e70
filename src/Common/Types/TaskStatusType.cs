/*
 * A task's life: New on save, then Active, Expired and Closed.
 */
namespace Sellerix.Notification.Common.Types
{
	public enum TaskStatusType
	{
		New,
		Active,
		Expired,
		Closed
	}
}
