/*
 * Links one user to one task; the tests expect one link per pair.
 */
namespace Sellerix.Notification.Data.Models
{
	public class NotificationTaskUser
	{
		public long Id { get; set; }

		public long NotificationTaskId { get; set; }

		public long UserId { get; set; }

		public int Type { get; set; }
	}
}
