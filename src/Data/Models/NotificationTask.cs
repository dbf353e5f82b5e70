/*
 * A notification task with its status, type, sender, texts and times, all times being Unix seconds
 * in an int.
 */
using System.Collections.Generic;
using Sellerix.Notification.Common.Types;

namespace Sellerix.Notification.Data.Models
{
	public class NotificationTask
	{
		public NotificationTask() { }

		public NotificationTask(TaskStatusType statusType, byte[] filter, NotificationType type, int senderId, string description, byte[] reward, int createAt, int? startAt, int? expireAt, int updateAt)
		{
			StatusType = statusType;
			Filter = filter;
			Type = type;
			SenderId = senderId;
			Description = description;
			Reward = reward;
			CreateAt = createAt;
			StartAt = startAt;
			ExpireAt = expireAt;
			UpdateAt = updateAt;
		}

		public long Id { get; set; }

		public TaskStatusType StatusType { get; set; }

		public NotificationType Type { get; set; }

		public int SenderId { get; set; }

		public string Description { get; set; }

		public byte[] Filter { get; set; }

		public byte[] Reward { get; set; }

		public int CreateAt { get; set; }

		public int? StartAt { get; set; }

		/// <summary>
		/// The tests expect Save and Edit to turn a null or past value into now plus three days.
		/// </summary>
		public int? ExpireAt { get; set; }

		public int UpdateAt { get; set; }

		/// <summary>
		/// Starts as an empty list, so a new task can take its texts before it is saved and has an
		/// Id.
		/// </summary>
		public virtual ICollection<NotificationTaskData> NotificationTaskDatas { get; set; } = new List<NotificationTaskData>();

		/// <summary>
		/// Stamps UpdateAt with the time the caller passes, not the clock, so tests can set any
		/// time.
		/// </summary>
		public void ChangeStatus(TaskStatusType statusType, int now)
		{
			StatusType = statusType;
			UpdateAt = now;
		}
	}
}
