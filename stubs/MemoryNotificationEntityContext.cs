// Stand-in for the notification database, for the example and the tests: no EF6 provider for a database that runs
// here loads on both x86 and Arm. Its sets keep their rows in memory, and SaveChanges does what the database does for
// these tables and no more: it gives each new row the next identity Id of its table, and fills each task's
// NotificationTaskDatas with the text rows that point to it (what Include loads).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Sellerix.Notification.Data.Models;

namespace Sellerix.Notification.Data
{
	public class MemoryNotificationEntityContext : NotificationEntityContext
	{
		public MemoryNotificationEntityContext()
		{
			NotificationSettings = new MemorySet<NotificationSetting>();
			NotificationTasks = new MemorySet<NotificationTask>();
			NotificationTaskDatas = new MemorySet<NotificationTaskData>();
			NotificationTaskUsers = new MemorySet<NotificationTaskUser>();
		}

		public override int SaveChanges()
		{
			var added = Number(NotificationTasks) + Number(NotificationTaskDatas) + Number(NotificationTaskUsers);
			foreach (var task in NotificationTasks.ToList())
			{
				task.NotificationTaskDatas = NotificationTaskDatas.Where(x => x.NotificationTaskId == task.Id).ToList();
			}

			return added;
		}

		private static int Number<T>(DbSet<T> set) where T : class
		{
			return ((MemorySet<T>)set).Number();
		}
	}

	public class MemorySet<T> : DbSet<T>, IQueryable<T> where T : class
	{
		private readonly List<T> rows = new List<T>();
		private readonly PropertyInfo id = typeof(T).GetProperty("Id");
		private long lastId;

		/// <summary>
		/// Rows added or removed here show in queries at once, unlike EF6, where a query on the set
		/// sees them only after SaveChanges.
		/// </summary>
		public override T Add(T entity)
		{
			rows.Add(entity);
			return entity;
		}

		public override T Remove(T entity)
		{
			rows.Remove(entity);
			return entity;
		}

		public override IEnumerable<T> RemoveRange(IEnumerable<T> entities)
		{
			var removed = entities.ToList();
			rows.RemoveAll(removed.Contains);
			return removed;
		}

		// Gives each row that has no Id yet the next identity Id of the table, and returns how many it gave.
		public int Number()
		{
			var added = id == null ? new List<T>() : rows.Where(x => (long)id.GetValue(x) == 0).ToList();
			foreach (var row in added)
			{
				id.SetValue(row, ++lastId);
			}

			return added.Count;
		}

		Type IQueryable.ElementType
		{
			get { return typeof(T); }
		}

		Expression IQueryable.Expression
		{
			get { return rows.AsQueryable().Expression; }
		}

		IQueryProvider IQueryable.Provider
		{
			get { return rows.AsQueryable().Provider; }
		}

		IEnumerator<T> IEnumerable<T>.GetEnumerator()
		{
			return rows.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return rows.GetEnumerator();
		}
	}
}
