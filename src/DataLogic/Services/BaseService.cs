/*
 * Shared base for the data services. It holds the Separate trim set, a SaveChanges wrapper that
 * logs Entity Framework validation errors, and helpers that run an action on a context inside a
 * TransactionScope.
 */
using System;
using System.Data.Entity.Validation;
using System.Transactions;
using Sellerix.Notification.Data;
using Sellerix.Logger;

namespace Sellerix.Notification.DataLogic.Services
{
	public abstract class BaseService
	{
		protected BaseService() { }

		public static readonly char[] Separate = new[] { ' ', ',', '/', ';','\n','\r'};

		public static void SaveChanges(NotificationEntityContext entity)
		{
			try
			{
				entity.SaveChanges();
				WriteInfoLog("Entity SaveChanges");
			}
			catch (DbEntityValidationException e)
			{
				// Each failing entity is logged with its type name and state, followed by each of
				// its property errors, and then the exception is rethrown unchanged. Other
				// exception types pass through without logging.
				foreach (DbEntityValidationResult eve in e.EntityValidationErrors)
				{
					WriteErrorLog(string.Format("Entity of type \"{0}\" in state \"{1}\" has the following validation errors:", eve.Entry.Entity.GetType().Name, eve.Entry.State));
					foreach (DbValidationError ve in eve.ValidationErrors)
					{
						WriteErrorLog(string.Format("- Property: \"{0}\", Error: \"{1}\"", ve.PropertyName, ve.ErrorMessage));
					}
				}

				Sellerix.Logger.Log.e(e.Message);
				throw;
			}
		}

		private static void WriteInfoLog(string s)
		{
			Log.i(s);
		}

		private static void WriteErrorLog(string s)
		{
			Log.e(s);
		}

		protected static void CustomTransactionScope(Action<NotificationEntityContext> action, NotificationEntityContext entity)
		{
			using (var scope = new TransactionScope())
			{
				try
				{
					action.Invoke(entity);
					// Complete marks the transaction to commit when the scope is disposed. If the
					// action throws, Complete is skipped, the error is logged and rethrown, and
					// the work rolls back.
					scope.Complete();
				}
				catch (Exception e)
				{
					Log.e(e);
					scope.Dispose();
					throw;
				}
			}
		}

		protected static void EntityContextWithTransactionScope(Action<NotificationEntityContext> action)
		{
			using (var entity = new NotificationEntityContext())
			{
				CustomTransactionScope(action, entity);
			}
		}
	}
}
