/*
 * Walks one task through the services. It stores setting 1 as "daily" and saves a General task
 * from sender 7 with texts in languages 0 and 1. It then activates the task and links user 42 to
 * it. Last, it reads back the task with its texts, the user's tasks and the setting, and prints
 * them.
 */
using System;
using System.Collections.Generic;
using Sellerix.Notification.Common.Types;
using Sellerix.Notification.Data;
using Sellerix.Notification.Data.Models;
using Sellerix.Notification.DataLogic.Services;

namespace Sellerix.Notification.Example
{
	// Runs the services as the server does, on the in-memory stand-in for the database (stubs/).
	public static class Program
	{
		public static void Main()
		{
			using (var context = new MemoryNotificationEntityContext())
			{
				NotificationSettingService.UpdateOrCreate(context, 1, "daily");

				var tempTask = new NotificationTask { Type = NotificationType.General, SenderId = 7, Description = " Winter sale; " };
				// The texts carry task Id 0; the tests expect Save and SaveChanges to point each
				// text at the new task's Id.
				tempTask.NotificationTaskDatas.Add(new NotificationTaskData(0, 0, "Sale", "Half price today"));
				tempTask.NotificationTaskDatas.Add(new NotificationTaskData(0, 1, "Soldes", "Moitié prix aujourd'hui"));
				var task = NotificationTaskService.Save(tempTask, context);
				// Ids are given on SaveChanges, so task.Id stays 0 until this call, and Activate
				// below needs the real Id.
				BaseService.SaveChanges(context);

				NotificationTaskService.Activate(new List<long> { task.Id }, context);
				BaseService.SaveChanges(context);
				NotificationTaskUserService.Add(task.Id, 42, context);

				var saved = NotificationTaskService.FindByIdWithNotificationTaskDatas(task.Id, context);
				Console.WriteLine("Task {0} \"{1}\": {2}, expires at {3}", saved.Id, saved.Description, saved.StatusType, saved.ExpireAt);
				foreach (var data in saved.NotificationTaskDatas)
				{
					Console.WriteLine("  text {0} (language {1}, task {2}): {3} - {4}", data.Id, data.Language, data.NotificationTaskId, data.Title, data.Message);
				}

				foreach (var user in NotificationTaskUserService.FindByUserId(42, context))
				{
					Console.WriteLine("User {0} has task {1}", user.UserId, user.NotificationTaskId);
				}

				Console.WriteLine("Setting 1 = {0}", NotificationSettingService.Find(context, 1).Value);
			}
		}
	}
}
