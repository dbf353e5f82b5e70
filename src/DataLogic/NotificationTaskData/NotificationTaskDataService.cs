/*
 * Creates, updates and removes the per-language title and message rows of a notification task.
 * Save adds one row per template item for a newly saved task. Edit decides per item whether to
 * update a stored row or add a new one. Both copy only language, title and message from the
 * templates, and no method here saves the context.
 */
using System.Collections.Generic;
using System.Linq;
using Sellerix.Notification.Data;
using Sellerix.Notification.Data.Models;

namespace Sellerix.Notification.DataLogic.Services
{
	public class NotificationTaskDataService : BaseService
	{
		public static NotificationTaskData Create(int notificationTaskId, byte language, string title, string message, NotificationEntityContext entity)
		{
			var notificationTaskData = new NotificationTaskData(notificationTaskId, language, title, message);

			return entity.NotificationTaskDatas.Add(notificationTaskData);
		}

		public static NotificationTaskData Update(int id, byte language, string title, string message, NotificationEntityContext entity)
		{
			// FindById returns null for an unknown id, and the Update call below then throws.
			var notificationTaskData = FindById(id, entity);
			notificationTaskData.Update(language, title, message);

			return notificationTaskData;
		}

		/// <summary>
		/// Returns the owning task's id of the removed row, or null when no row has that id.
		/// </summary>
		public static long? Remove(long id, NotificationEntityContext entity)
		{
			var notificationTaskData = FindById(id, entity);

			if (notificationTaskData != null)
			{
				var parentId = notificationTaskData.NotificationTaskId;
				entity.NotificationTaskDatas.Remove(notificationTaskData);

				return parentId;
			}

			return null;
		}

		public static NotificationTaskData FindById(long id, NotificationEntityContext entity)
		{
			return entity.NotificationTaskDatas.FirstOrDefault(x => x.Id == id);
		}

		public static void Save(NotificationTask notificationTask, ICollection<NotificationTaskData> notificationTaskDatas, NotificationEntityContext entity)
		{
			foreach (var notificationTaskData in notificationTaskDatas)
			{
				Add(notificationTask, notificationTaskData, entity);
			}
		}

		private static void Add(NotificationTask notificationTask, NotificationTaskData tempNotificationTaskData, NotificationEntityContext entity)
		{
			// The template's own Id and NotificationTaskId are not copied, so the new row always
			// points at the given task.
			entity.NotificationTaskDatas
				.Add(new NotificationTaskData(notificationTask.Id, tempNotificationTaskData.Language, tempNotificationTaskData.Title, tempNotificationTaskData.Message));
		}

		public static void Edit(NotificationTask notificationTask, ICollection<NotificationTaskData> tempNotificationTaskDatas, NotificationEntityContext entity)
		{
			foreach (var tempLanguageData in tempNotificationTaskDatas)
			{
				// An Id of 0 marks a row not yet stored, so it is added under this task; any other
				// Id updates that stored row. Stored rows missing from the template collection are
				// left as they are.
				if (tempLanguageData.Id != 0)
				{
					Update(tempLanguageData.Id, tempLanguageData, entity);
				}
				else
				{
					Add(notificationTask, tempLanguageData, entity);
				}
			}
		}

		private static void Update(long notificationTaskDataId, NotificationTaskData tempNotificationTaskData, NotificationEntityContext entity)
		{
			var notificationTaskData = FindById(notificationTaskDataId, entity);
			notificationTaskData.Update(tempNotificationTaskData.Language, tempNotificationTaskData.Title, tempNotificationTaskData.Message);
		}
	}
}
