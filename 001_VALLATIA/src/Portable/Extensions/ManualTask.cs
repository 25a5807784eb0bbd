/*
 * Pairs a task with an action; construction rejects null for either, and both are exposed as
 * read-only properties.
 */
using System;
using System.Collections.Concurrent;
using System.Net.Http;
using System.Threading.Tasks;

namespace VALLATIA.Portable.Extensions
{
    public sealed class ManualTask<T>
    {
        public ManualTask(Task<T> task, Action wrapped)
        {
            Task = task ?? throw new ArgumentNullException(nameof(task));
            Action = wrapped ?? throw new ArgumentNullException(nameof(wrapped));
        }

        public Action Action { get; }

        public Task<T> Task { get; }
    }
}
