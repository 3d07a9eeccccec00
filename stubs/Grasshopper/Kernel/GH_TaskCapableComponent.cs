// Stand-in for Grasshopper's task-capable components (Rhino's visual programming host): a
// first pass runs every iteration with InPreSolve set so the component can queue its work as
// tasks; once the tasks are done, a second pass lets each iteration collect its own result.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Grasshopper.Kernel
{
    public abstract class GH_TaskCapableComponent<T> : GH_Component
    {
        private readonly Dictionary<int, Task<T>> results = new Dictionary<int, Task<T>>();
        private CancellationTokenSource cancellation = new CancellationTokenSource();

        protected GH_TaskCapableComponent(string name, string nickname, string description, string category, string subCategory)
            : base(name, nickname, description, category, subCategory) { }

        /// <summary>True while the first pass queues tasks.</summary>
        public bool InPreSolve { get; private set; }

        public List<Task<T>> TaskList { get; } = new List<Task<T>>();

        protected CancellationToken CancelToken => cancellation.Token;

        internal override void SolveIterations()
        {
            cancellation = new CancellationTokenSource();
            results.Clear();
            TaskList.Clear();
            InPreSolve = true;
            var iterations = Iterations().ToList();
            foreach (var access in iterations)
            {
                int queued = TaskList.Count;
                SolveInstance(access);
                if (TaskList.Count > queued) results[access.Iteration] = TaskList[TaskList.Count - 1];
            }
            InPreSolve = false;
            foreach (var access in iterations) SolveInstance(access);
            TaskList.Clear();
        }

        /// <summary>The result of the task that this iteration queued; false when it queued none or it failed.</summary>
        protected bool GetSolveResults(IGH_DataAccess DA, out T result)
        {
            result = default(T);
            if (!results.TryGetValue(DA.Iteration, out Task<T> task)) return false;
            try
            {
                result = task.Result;
                return true;
            }
            catch (AggregateException exception)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, exception.InnerException?.Message ?? exception.Message);
                return false;
            }
        }
    }
}
