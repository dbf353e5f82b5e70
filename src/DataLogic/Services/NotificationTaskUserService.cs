/*
 * Tracks which users are linked to which notification tasks through NotificationTaskUser rows. Add
 * inserts a Type 0 link and saves at once. Delete removes all of a user's links and leaves saving
 * to the caller.
 */
using System.Collections.Generic;
using System.Linq;
using Sellerix.Notification.Data;
using Sellerix.Notification.Data.Models;
using Sellerix.Logger;
using System.Data.Entity;

namespace Sellerix.Notification.DataLogic.Services
{
	public class NotificationTaskUserService : BaseService
	{
		public static List<NotificationTaskUser> FindByUserId(long userId, NotificationEntityContext entity)
		{
			return entity.NotificationTaskUsers.Where(x => x.UserId == userId).ToList();
		}

		public static void Add(long notificationTaskId, long userId, NotificationEntityContext entity)
		{
			// The duplicate check ignores Type, so an existing link of any type blocks the insert
			// and only logs a warning.
			if (entity.NotificationTaskUsers.Any(x => x.UserId == userId && x.NotificationTaskId == notificationTaskId))
			{
				Log.w("[UniqueIndexCondition] NotificationTaskUser already added for userId={0}, notificationTaskId={1}", userId, notificationTaskId);
				return;
			}

			var notificationTaskUser = new NotificationTaskUser
			{
				NotificationTaskId = notificationTaskId,
				UserId = userId,
				Type = 0
			};

			entity.NotificationTaskUsers.Add(notificationTaskUser);
			entity.SaveChanges();
		}

		public static NotificationTaskUser Find(long notificationTaskId, long userId, NotificationEntityContext entity)
		{
			// Unlike FindByUserId, this matches only links of Type 0.
			return entity.NotificationTaskUsers.FirstOrDefault(x => x.UserId == userId && x.NotificationTaskId == notificationTaskId && x.Type == 0);
		}

		public static void Delete(NotificationEntityContext context, long userId)
		{
			context.NotificationTaskUsers.RemoveRange(context.NotificationTaskUsers.Where(x => x.UserId == userId).ToList());
		}
	}
}
