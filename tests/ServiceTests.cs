/*
 * Checks the setting, text and task-user services and the helpers of BaseService on a memory
 * context. It also checks that errors from SaveChanges or inside a transaction scope reach the
 * caller.
 */
using System;
using System.Data.Entity.Validation;
using System.Linq;
using Sellerix.Notification.Data;
using Sellerix.Notification.Data.Models;
using Sellerix.Notification.DataLogic.Services;
using Xunit;

namespace Sellerix.Notification.DataLogic.Tests
{
	/// <summary>
	/// Deriving from BaseService lets the tests call its SaveChanges and scope helpers by bare
	/// name.
	/// </summary>
	public class ServiceTests : BaseService
	{
		private readonly MemoryNotificationEntityContext context = new MemoryNotificationEntityContext();

		[Fact]
		public void SettingsAreSetUnderTheirKeyFoundAndRemoved()
		{
			NotificationSettingService.Create(context, 1, "a");
			// Key 2 has no row yet, so this creates it; the call for key 1 below overwrites "a"
			// with "c".
			NotificationSettingService.UpdateOrCreate(context, 2, "b");
			NotificationSettingService.UpdateOrCreate(context, 1, "c");
			context.SaveChanges();

			Assert.Equal("c", NotificationSettingService.Find(context, 1).Value);
			Assert.Single(NotificationSettingService.Query(context, 1));
			// Key and value filters apply together: key 1 holds "c", so nothing matches.
			Assert.Empty(NotificationSettingService.Query(context, 1, "b"));
			Assert.Equal(2, NotificationSettingService.Query(context, value: "b").Single().Key);

			NotificationSettingService.Remove(context, NotificationSettingService.Find(context, 2));
			context.SaveChanges();
			Assert.Null(NotificationSettingService.Find(context, 2));
		}

		[Fact]
		public void TaskTextIsCreatedUpdatedAndRemovedReturningItsTaskId()
		{
			// The text belongs to task 3 and gets Id 1 on the save below.
			var data = NotificationTaskDataService.Create(3, 0, "t", "m", context);
			context.SaveChanges();

			// Update takes an int Id, hence the cast from long.
			NotificationTaskDataService.Update((int)data.Id, 1, "t2", "m2", context);
			var found = NotificationTaskDataService.FindById(data.Id, context);
			Assert.Equal(new object[] { (byte)1, "t2", "m2" }, new object[] { found.Language, found.Title, found.Message });

			// Remove returns the removed text's task Id, and null once the row is gone.
			Assert.Equal(3, NotificationTaskDataService.Remove(data.Id, context));
			context.SaveChanges();
			Assert.Null(NotificationTaskDataService.Remove(data.Id, context));
		}

		[Fact]
		public void TaskUserIsAddedOnceFoundAndDeleted()
		{
			NotificationTaskUserService.Add(1, 7, context);
			// The repeated pair is expected to be ignored, so user 7 lists tasks 1 and 2 once
			// each.
			NotificationTaskUserService.Add(1, 7, context);
			NotificationTaskUserService.Add(2, 7, context);
			NotificationTaskUserService.Add(1, 8, context);

			Assert.Equal(new long[] { 1, 2 }, NotificationTaskUserService.FindByUserId(7, context).Select(x => x.NotificationTaskId));
			Assert.NotNull(NotificationTaskUserService.Find(2, 7, context));
			Assert.Null(NotificationTaskUserService.Find(2, 8, context));

			// Removes only user 7's links; user 8 keeps its one link.
			NotificationTaskUserService.Delete(context, 7);
			context.SaveChanges();
			Assert.Empty(NotificationTaskUserService.FindByUserId(7, context));
			Assert.Single(NotificationTaskUserService.FindByUserId(8, context));
		}

		[Fact]
		public void SaveChangesSavesAndTransactionScopesLogAndPassOnFailures()
		{
			var task = context.NotificationTasks.Add(new NotificationTask());
			SaveChanges(context);
			Assert.Equal(1, task.Id);
			// The validation error from the context's SaveChanges is expected to come out of Save.
			Assert.Throws<DbEntityValidationException>(() => NotificationTaskService.Save(new NotificationTask { Description = "t" }, new InvalidContext()));

			NotificationEntityContext used = null;
			// The scope runs the action on the given context and lets its exception through.
			Assert.Throws<InvalidOperationException>(() => CustomTransactionScope(x => { used = x; throw new InvalidOperationException(); }, context));
			Assert.Same(context, used);

			// This scope builds its own plain NotificationEntityContext, and the query's
			// InvalidOperationException reaches the caller.
			Assert.Throws<InvalidOperationException>(() => EntityContextWithTransactionScope(x => { used = x; x.NotificationTasks.ToList(); }));
			Assert.IsType<NotificationEntityContext>(used);
		}

		/// <summary>
		/// A context whose SaveChanges always fails, for checking how errors pass through.
		/// </summary>
		private class InvalidContext : MemoryNotificationEntityContext
		{
			public override int SaveChanges()
			{
				throw new DbEntityValidationException("invalid");
			}
		}
	}
}
