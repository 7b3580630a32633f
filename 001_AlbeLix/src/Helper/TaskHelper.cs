/*
 * Starts an async delegate without waiting for it, and logs every inner exception once the task
 * faults.
 */
using AbLog.Commons.Interfaces;

using System;
using System.Threading.Tasks;

namespace AlbeLix.Helper {
	public static class TaskHelper {
		public static void RunAsyncMethodAndLogErrors(Func<Task> func, IAbLog logger)
		{
			if (func == null) throw new ArgumentNullException(nameof(func));
			if (logger == null) throw new ArgumentNullException(nameof(logger));

			// The continuation runs after the task ends; a canceled task has no Exception, so
			// nothing is logged for it.
			var _ = func.Invoke().ContinueWith(task => {
				if (task.Exception != null) {
					foreach (var innerException in AggregateExceptionHelper.GetInnerExceptions(task.Exception)) {
						logger.Error(innerException);
					}
				}
			});
		}
	}
}
