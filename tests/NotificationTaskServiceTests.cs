/*
 * Checks the task service on a memory context. Save and Edit clean the description, fill start and
 * expiry times and link texts to their task. Find filters by status and type lists, and SetExpire
 * and SetClosed move only due tasks. The Save helper stores a task with its texts and calls
 * SaveChanges, so every row has an Id before a test goes on.
 */
using System.Collections.Generic;
using System.Linq;
using Sellerix.Common;
using Sellerix.Extensions;
using Sellerix.Notification.Common.Types;
using Sellerix.Notification.Data;
using Sellerix.Notification.Data.Models;
using Sellerix.Notification.DataLogic.Services;
using Xunit;

namespace Sellerix.Notification.DataLogic.Tests
{
	public class NotificationTaskServiceTests
	{
		/// <summary>
		/// xUnit makes a new instance for each test, so each test starts with empty tables and Ids
		/// counting from 1.
		/// </summary>
		private readonly MemoryNotificationEntityContext context = new MemoryNotificationEntityContext();

		/// <summary>
		/// Each title becomes one text, used as both title and message, with languages 0, 1, 2 and
		/// so on by order.
		/// </summary>
		private NotificationTask Save(NotificationType type = NotificationType.General, int? expireAt = null, params string[] titles)
		{
			var temp = new NotificationTask { Type = type, Description = "task", ExpireAt = expireAt };
			foreach (var title in titles)
			{
				temp.NotificationTaskDatas.Add(new NotificationTaskData(0, (byte)temp.NotificationTaskDatas.Count, title, title));
			}

			var task = NotificationTaskService.Save(temp, context);
			BaseService.SaveChanges(context);
			return task;
		}

		[Fact]
		public void SaveCreatesANewTaskWithItsTextsUnderItsId()
		{
			var now = CustomDate.Now;
			// With a task saved first, the new task gets Id 2 and its texts Ids 2 and 3, so a text
			// linked to the wrong task fails the last assert.
			Save(NotificationType.General, null, "another task's text");
			// The description is expected back as "Sale", with spaces, the semicolon and the
			// newline removed, and the sender is kept.
			var temp = new NotificationTask { Description = " Sale;\n", SenderId = 5 };
			temp.NotificationTaskDatas.Add(new NotificationTaskData(0, 0, "Sale", "Half price"));
			temp.NotificationTaskDatas.Add(new NotificationTaskData(0, 1, "Soldes", "Moitié prix"));
			var id = NotificationTaskService.Save(temp, context).Id;
			context.SaveChanges();

			var task = NotificationTaskService.FindByIdWithNotificationTaskDatas(id, context);
			Assert.Equal(TaskStatusType.New, task.StatusType);
			Assert.Equal("Sale", task.Description);
			Assert.Equal(5, task.SenderId);
			// With no StartAt given, the start is the save time, between the two clock reads.
			Assert.InRange(task.StartAt.Value, now, CustomDate.Now);
			Assert.Equal(new[] { "Half price", "Moitié prix" }, task.NotificationTaskDatas.Select(x => x.Message));
			Assert.All(task.NotificationTaskDatas, x => Assert.Equal(id, x.NotificationTaskId));
		}

		/// <summary>
		/// A null offset gives a null expireAt, -10 gives a past one, and both expect now plus 3
		/// days (259200 s). An offset of 1000 is in the future and is kept as given.
		/// </summary>
		[Theory]
		[InlineData(null)]
		[InlineData(-10)]
		[InlineData(1000)]
		public void ExpireAtIsKeptOnlyWhenInTheFutureOnCreateAndEdit(int? offset)
		{
			var now = CustomDate.Now;
			var expireAt = now + offset;
			var expected = offset > 0 ? expireAt.Value : now + 3.DaysInSeconds();

			var task = Save(NotificationType.General, expireAt);
			// The range 0 to 1 allows the clock to move one second between reading now and saving.
			Assert.InRange(task.ExpireAt.Value - expected, 0, 1);

			// Clearing ExpireAt makes Edit set the value itself, so the same rule is checked on
			// edit.
			task.ExpireAt = null;
			NotificationTaskService.Edit(task, new NotificationTask { Description = "task", ExpireAt = expireAt }, context);
			Assert.InRange(task.ExpireAt.Value - expected, 0, 1);
		}

		[Fact]
		public void TasksAreFoundByIdAndByStatusesAndTypesWhereNullOrEmptyListsDoNotFilter()
		{
			var general = Save(NotificationType.General, null, "text");
			var personal = Save(NotificationType.Personal);
			NotificationTaskService.Activate(new List<long> { personal.Id }, context);

			// The memory context hands back the very object that was saved.
			Assert.Same(general, NotificationTaskService.FindById(general.Id, context));
			Assert.Equal("text", NotificationTaskService.List(context).Single(x => x.Id == general.Id).NotificationTaskDatas.Single().Title);
			// Only the personal task was activated; a null type list adds no filter.
			Assert.Equal(new[] { personal }, NotificationTaskService.Find(context, new List<TaskStatusType> { TaskStatusType.Active }, null));
			// An empty status list filters nothing, so the type alone picks the general task.
			Assert.Equal(new[] { general }, NotificationTaskService.Find(context, new List<TaskStatusType>(), new List<NotificationType> { NotificationType.General }));
			// Null statuses and an empty type list together return both tasks.
			Assert.Equal(2, NotificationTaskService.Find(context, null, new List<NotificationType>()).Count());
		}

		[Fact]
		public void EditChangesTheTaskUpdatesTextsWithAnIdAndAddsTheOthers()
		{
			var task = Save(NotificationType.General, null, "old");
			// " new/" is expected to become "new", and Filter, StartAt and Reward are taken from
			// the input.
			var temp = new NotificationTask { Description = " new/", Filter = new byte[] { 3 }, StartAt = 5, Reward = new byte[] { 4 } };
			// This text carries the saved text's Id, so it should update that row; the one below
			// has Id 0 and should be added.
			temp.NotificationTaskDatas.Add(new NotificationTaskData(0, 0, "updated", "m") { Id = task.NotificationTaskDatas.Single().Id });
			temp.NotificationTaskDatas.Add(new NotificationTaskData(0, 1, "added", "m"));

			NotificationTaskService.Edit(task, temp, context);
			// Gives the added text its Id and reloads the task's texts, which keep the order
			// updated, then added.
			context.SaveChanges();

			task = NotificationTaskService.FindByIdWithNotificationTaskDatas(task.Id, context);
			Assert.Equal("new", task.Description);
			Assert.Equal(new byte[] { 3 }, task.Filter);
			Assert.Equal(5, task.StartAt);
			Assert.Equal(new byte[] { 4 }, task.Reward);
			Assert.Equal(new[] { "updated", "added" }, task.NotificationTaskDatas.Select(x => x.Title));
		}

		[Fact]
		public void DeleteRemovesTheTask()
		{
			var task = Save();
			NotificationTaskService.Delete(task, context);
			context.SaveChanges();

			Assert.Null(NotificationTaskService.FindById(task.Id, context));
		}

		[Fact]
		public void SetExpireAndSetClosedMoveOnlyTasksThatAreDue()
		{
			var now = CustomDate.Now;
			// Each task here gets the default expiry of now plus three days, so only those changed
			// below are due.
			var due = Save();
			var running = Save();
			var notActive = Save();
			var closing = Save();
			var recent = Save();
			NotificationTaskService.Activate(new List<long> { due.Id, running.Id }, context);
			// Active and past expiry, so SetExpire should move it; notActive is also past but
			// still New and must stay.
			due.ExpireAt = now - 1;
			notActive.ExpireAt = now - 1;
			closing.ChangeStatus(TaskStatusType.Expired, now);
			// Expired 2 weeks and 10 seconds ago, so SetClosed closes it; recent expired only 1
			// week ago and stays Expired.
			closing.ExpireAt = now - 2.WeeksInSeconds() - 10;
			recent.ChangeStatus(TaskStatusType.Expired, now);
			recent.ExpireAt = now - 1.WeeksInSeconds();

			// Each call returns how many tasks it moved: one each here.
			Assert.Equal(1, NotificationTaskService.SetExpire(context));
			Assert.Equal(1, NotificationTaskService.SetClosed(context));
			Assert.Equal(TaskStatusType.Expired, due.StatusType);
			Assert.Equal(TaskStatusType.Active, running.StatusType);
			Assert.Equal(TaskStatusType.New, notActive.StatusType);
			Assert.Equal(TaskStatusType.Closed, closing.StatusType);
			Assert.Equal(TaskStatusType.Expired, recent.StatusType);
		}
	}
}
