/*
 * Manages notification tasks and their lifecycle. Save creates a task from a template object,
 * saves it, then hands the template's per-language rows to NotificationTaskDataService, and Edit
 * updates both those rows and the task fields. Activate, SetExpire and SetClosed move tasks
 * through New, Active, Expired and Closed by calling ChangeStatus with one timestamp per call.
 * Only Save, SetExpire and SetClosed write to the database; the other methods leave changes
 * pending on the context.
 */
using Sellerix.Common;
using Sellerix.Extensions;
using Sellerix.Notification.Common.Types;
using Sellerix.Notification.Data;
using Sellerix.Notification.Data.Models;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace Sellerix.Notification.DataLogic.Services
{
	public class NotificationTaskService : BaseService
	{
		public static NotificationTask FindById(long id, NotificationEntityContext entity)
		{
			return entity.NotificationTasks.FirstOrDefault(x => x.Id == id);
		}

		public static IQueryable<NotificationTask> Find(NotificationEntityContext jobEntity, List<TaskStatusType> taskStatus, List<NotificationType> notificationType)
		{
			var notificationTask = jobEntity.NotificationTasks as IQueryable<NotificationTask>;
			// A null or empty list means no status filter. The type filter below is combined with
			// it, so a task must match both lists.
			if (taskStatus != null && taskStatus.Count > 0)
			{
				notificationTask = notificationTask.Where(x => taskStatus.Contains(x.StatusType));
			}

			if (notificationType != null && notificationType.Count > 0)
			{
				notificationTask = notificationTask.Where(x => notificationType.Contains(x.Type));
			}

			return notificationTask;
		}

		public static NotificationTask FindByIdWithNotificationTaskDatas(long id, NotificationEntityContext entity)
		{
			return entity.NotificationTasks.Include(x => x.NotificationTaskDatas).FirstOrDefault(x => x.Id == id);
		}

		public static IQueryable<NotificationTask> List(NotificationEntityContext entity)
		{
			return entity.NotificationTasks.Include(x => x.NotificationTaskDatas);
		}

		public static NotificationTask Save(NotificationTask tempNotificationTask, NotificationEntityContext entity)
		{
			var notificationTask = Create(tempNotificationTask.Type, tempNotificationTask.SenderId, tempNotificationTask.Description, tempNotificationTask.Filter, tempNotificationTask.StartAt, tempNotificationTask.ExpireAt, tempNotificationTask.Reward, entity);
			// The task is saved before its language rows are built, because each
			// NotificationTaskData takes notificationTask.Id. Those rows are only added to the
			// context and stay unsaved until the caller saves again.
			SaveChanges(entity);
			NotificationTaskDataService.Save(notificationTask, tempNotificationTask.NotificationTaskDatas, entity);

			return notificationTask;
		}

		public static NotificationTask Create(NotificationType notificationType, int senderId, string description, byte[] filter, int? startAt, int? expireAt, byte[] reward, NotificationEntityContext entity)
		{
			var now = CustomDate.Now;

			// The description is trimmed of Separate characters at both ends and must not be null.
			// StartAt defaults to now. ExpireAt is kept only when it lies after now; otherwise it
			// becomes now + 3.DaysInSeconds(). For example, a null expireAt and an expireAt equal
			// to now both give a three-day window.
			return entity.NotificationTasks.Add(new NotificationTask(TaskStatusType.New, filter, notificationType, senderId, description.Trim(Separate), reward, now, startAt ?? now, (expireAt.HasValue && expireAt.Value > now) ? expireAt : (now + 3.DaysInSeconds()), now));
		}

		public static void Edit(NotificationTask notificationTask, NotificationTask tempNotificationTask, NotificationEntityContext entity)
		{
			NotificationTaskDataService.Edit(notificationTask, tempNotificationTask.NotificationTaskDatas, entity);

			Update(notificationTask, tempNotificationTask);
		}

		private static void Update(NotificationTask notificationTask, NotificationTask tempNotificationTask)
		{
			var now = CustomDate.Now;
			notificationTask.Filter = tempNotificationTask.Filter;
			notificationTask.Description = tempNotificationTask.Description.Trim(Separate);
			notificationTask.StartAt = tempNotificationTask.StartAt;
			// A null ExpireAt compares false here, so it also falls back to three days from now.
			// Unlike in Create, StartAt is copied even when null.
			notificationTask.ExpireAt = (tempNotificationTask.ExpireAt > now) ? tempNotificationTask.ExpireAt : now + 3.DaysInSeconds();
			notificationTask.Reward = tempNotificationTask.Reward;
			notificationTask.UpdateAt = now;
		}

		public static void Delete(NotificationTask notificationTask, NotificationEntityContext entity)
		{
			entity.NotificationTasks.Remove(notificationTask);
		}

		public static void Activate(List<long> ids, NotificationEntityContext jobEntity)
		{
			var now = CustomDate.Now;
			// Matching tasks are loaded into memory first. Ids with no task are ignored, and
			// nothing is saved here.
			foreach (var notificationTask in jobEntity.NotificationTasks.Where(x => ids.Contains(x.Id)).ToList())
			{
				notificationTask.ChangeStatus(TaskStatusType.Active, now);
			}
		}

		public static int SetExpire(NotificationEntityContext jobEntity)
		{
			var now = CustomDate.Now;

			// Active tasks whose expiry has passed become Expired. The returned count is the
			// number of tasks changed.
			var tasks = jobEntity.NotificationTasks.Where(x => x.StatusType == TaskStatusType.Active && x.ExpireAt < CustomDate.Now).ToList();
			var result = tasks.Count;

			foreach (var task in tasks)
			{
				task.ChangeStatus(TaskStatusType.Expired, now);
			}

			jobEntity.SaveChanges();

			return result;
		}

		public static int SetClosed(NotificationEntityContext jobEntity)
		{
			var now = CustomDate.Now;
			// Expired tasks are closed only after a two-week grace period. A task that expired one
			// week ago stays Expired, and one that expired three weeks ago becomes Closed.
			var expiredAt = CustomDate.Now - 2.WeeksInSeconds();

			var tasks = jobEntity.NotificationTasks.Where(x => x.StatusType == TaskStatusType.Expired && x.ExpireAt < expiredAt).ToList();
			var result = tasks.Count;

			foreach (var task in tasks)
			{
				task.ChangeStatus(TaskStatusType.Closed, now);
			}

			jobEntity.SaveChanges();

			return result;
		}
	}
}
