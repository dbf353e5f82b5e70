/*
 * EF6 context that reads the connection string named NotificationEntityContext from config and has
 * one set per table. The sets are virtual, so a subclass can replace them.
 */
using System.Data.Entity;
using Sellerix.Notification.Data.Models;

namespace Sellerix.Notification.Data
{
	public class NotificationEntityContext : DbContext
	{
		public NotificationEntityContext()
			: base("name=NotificationEntityContext")
		{
		}

		public virtual DbSet<NotificationSetting> NotificationSettings { get; set; }

		public virtual DbSet<NotificationTask> NotificationTasks { get; set; }

		public virtual DbSet<NotificationTaskData> NotificationTaskDatas { get; set; }

		public virtual DbSet<NotificationTaskUser> NotificationTaskUsers { get; set; }
	}
}
