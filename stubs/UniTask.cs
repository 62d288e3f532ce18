// Stand-in for UniTask: backed by Task, with every await resumed on the stand-in's frame tick, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using DG.Tweening;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    [AsyncMethodBuilder(typeof(UniTaskMethodBuilder))]
    public readonly struct UniTask
    {
        readonly Task _task;
        internal UniTask(Task task) => _task = task;

        public static UniTask CompletedTask => default;
        public static UniTask WhenAll(IEnumerable<UniTask> tasks) => new UniTask(Task.WhenAll(tasks.Select(t => t.GetAwaiter().Task)));
        public static UniTask WaitForSeconds(float duration) => new UniTask(Engine.Wait(duration));
        /// <summary>
        /// A task here can be awaited more than once, unlike UniTask, which does not allow a second
        /// await of the same instance.
        /// </summary>
        public Awaiter GetAwaiter() => new Awaiter(_task ?? Task.CompletedTask);

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            internal readonly Task Task;
            internal Awaiter(Task task) => Task = task;
            public bool IsCompleted => Task.IsCompleted;
            public void GetResult() => Task.GetAwaiter().GetResult();
            public void OnCompleted(Action continuation) => ResumeOnFrame(Task, continuation);
            public void UnsafeOnCompleted(Action continuation) => ResumeOnFrame(Task, continuation);
        }

        /// <summary>
        /// Every continuation is queued and runs only when Engine.Tick drains its queue, unlike
        /// UniTask, which runs a continuation straight away when its source completes.
        /// </summary>
        internal static void ResumeOnFrame(Task task, Action continuation) =>
            task.ContinueWith(_ => Engine.Post(continuation), CancellationToken.None, TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
    }

    [AsyncMethodBuilder(typeof(UniTaskMethodBuilder<>))]
    public readonly struct UniTask<T>
    {
        readonly Task<T> _task;
        internal UniTask(Task<T> task) => _task = task;
        public Awaiter GetAwaiter() => new Awaiter(_task);

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            readonly Task<T> _task;
            internal Awaiter(Task<T> task) => _task = task;
            public bool IsCompleted => _task.IsCompleted;
            public T GetResult() => _task.GetAwaiter().GetResult();
            public void OnCompleted(Action continuation) => UniTask.ResumeOnFrame(_task, continuation);
            public void UnsafeOnCompleted(Action continuation) => UniTask.ResumeOnFrame(_task, continuation);
        }
    }

    public struct UniTaskMethodBuilder
    {
        AsyncTaskMethodBuilder _builder;

        public static UniTaskMethodBuilder Create() => new UniTaskMethodBuilder { _builder = AsyncTaskMethodBuilder.Create() };
        public UniTask Task => new UniTask(_builder.Task);
        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => _builder.Start(ref stateMachine);
        public void SetStateMachine(IAsyncStateMachine stateMachine) => _builder.SetStateMachine(stateMachine);
        public void SetResult() => _builder.SetResult();
        public void SetException(Exception exception) => _builder.SetException(exception);

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine => _builder.AwaitOnCompleted(ref awaiter, ref stateMachine);

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine => _builder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
    }

    public struct UniTaskMethodBuilder<T>
    {
        AsyncTaskMethodBuilder<T> _builder;

        public static UniTaskMethodBuilder<T> Create() => new UniTaskMethodBuilder<T> { _builder = AsyncTaskMethodBuilder<T>.Create() };
        public UniTask<T> Task => new UniTask<T>(_builder.Task);
        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => _builder.Start(ref stateMachine);
        public void SetStateMachine(IAsyncStateMachine stateMachine) => _builder.SetStateMachine(stateMachine);
        public void SetResult(T result) => _builder.SetResult(result);
        public void SetException(Exception exception) => _builder.SetException(exception);

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine => _builder.AwaitOnCompleted(ref awaiter, ref stateMachine);

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine => _builder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
    }

    public static class UniTaskExtensions
    {
        public static async void Forget(this UniTask task) => await task;

        // A Resources load is done at once.
        public static UniTask.Awaiter GetAwaiter(this AsyncOperation operation) => UniTask.CompletedTask.GetAwaiter();

        public static CancellationToken GetCancellationTokenOnDestroy(this MonoBehaviour component) => component.gameObject.destroyed
            ? new CancellationToken(true)
            : (component.gameObject.destroyToken ??= new CancellationTokenSource()).Token;

        public static UniTask AwaitForComplete(this Tween tween) => new UniTask(tween.Await(false));
        public static UniTask AwaitForRewind(this Tween tween) => new UniTask(tween.Await(true));

        // Awaited as `await tween.GetAwaiter()`: resolves when the tween completes.
        public static UniTask GetAwaiter(this Tween tween) => tween.AwaitForComplete();
    }
}
