/*
 * One title and message of a task in one language. The constructor goes through Update, so both
 * paths set the same three fields.
 */
namespace Sellerix.Notification.Data.Models
{
	public class NotificationTaskData
	{
		public NotificationTaskData() { }

		public NotificationTaskData(long notificationTaskId, byte language, string title, string message)
		{
			NotificationTaskId = notificationTaskId;
			Update(language, title, message);
		}

		public long Id { get; set; }

		public long NotificationTaskId { get; set; }

		public byte Language { get; set; }

		public string Title { get; set; }

		public string Message { get; set; }

		public void Update(byte language, string title, string message)
		{
			Language = language;
			Title = title;
			Message = message;
		}
	}
}
