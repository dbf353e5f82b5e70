/*
 * Reads and writes key/value setting rows keyed by a byte in the context's NotificationSettings
 * set. Query composes optional filters, Find takes the first match for a key through it, and
 * UpdateOrCreate builds on Find to change a value in place or add a new row. No method here saves,
 * so the caller must call SaveChanges.
 */
using System.Linq;
using Sellerix.Notification.Data;
using Sellerix.Notification.Data.Models;

namespace Sellerix.Notification.DataLogic.Services
{
	public class NotificationSettingService
	{
		public static NotificationSetting Create(NotificationEntityContext context, byte key, string value)
		{
			var setting = new NotificationSetting(key, value);
			return context.NotificationSettings.Add(setting);
		}

		public static IQueryable<NotificationSetting> Query(NotificationEntityContext context, byte? key = null, string value = null)
		{
			var query = context.NotificationSettings as IQueryable<NotificationSetting>;

			if (key.HasValue)
			{
				query = query.Where(x => x.Key == key);
			}

			// A null or empty value skips this filter, so Query cannot select rows whose value is
			// empty.
			if (!string.IsNullOrEmpty(value))
			{
				query = query.Where(x => x.Value == value);
			}

			return query;
		}

		public static NotificationSetting Find(NotificationEntityContext context, byte key)
		{
			return Query(context, key).FirstOrDefault();
		}

		public static void Remove(NotificationEntityContext context, NotificationSetting customSetting)
		{
			context.NotificationSettings.Remove(customSetting);
		}

		public static NotificationSetting UpdateOrCreate(NotificationEntityContext context, byte settingsKey, string value)
		{
			var setting = Find(context, settingsKey);
			if (setting == null)
			{
				return Create(context, settingsKey, value);
			}

			setting.Update(value);

			return setting;
		}
	}
}
