using System.Collections.Generic;
using CommonLightweightUtils.Dispose;
using CommonLightweightUtils.Execution;
using CommonLightweightUtils.Extensions;
using Xunit;

namespace Tests.CommonLightweightUtils
{
    public class DisposalTests
    {
        [Fact]
        public void Disposal_toolkit_runs_each_action_once_and_composites_in_reverse_order()
        {
            var log = new List<string>();
            var handle = new DisposeHandle(() => log.Add("handle"));
            handle.Dispose();
            handle.Dispose();
            new DisposeHandle<string>("context", c => log.Add(c)).Dispose();
            var composite = new ReversedCompositeDisposable();
            new DisposeHandle(() => log.Add("first added")).DisposeWith(composite);
            composite.Add(new DisposeHandle(() => log.Add("last added")));
            composite.Dispose();
            var frame = new FramedAction(() => log.Add("begin"), () => log.Add("end")).Start();
            log.Add("inside");
            frame.Dispose();

            Assert.Equal(new[] { "handle", "context", "last added", "first added", "begin", "inside", "end" }, log);
            Assert.True(composite.IsDisposed);
        }

        [Fact]
        public void Ref_count_disposable_disposes_once_when_the_last_reference_goes()
        {
            var counter = new DisposalCounter();
            var refCount = new RefCountDisposable(counter);
            refCount.CountUpRefCount();

            Assert.False(refCount.TryRefDispose());
            Assert.True(refCount.TryRefDispose());
            refCount.Dispose();
            refCount.TryRefDispose();

            Assert.Equal(1, counter.Disposals);
        }

        private sealed class DisposalCounter : System.IDisposable
        {
            public int Disposals { get; private set; }

            public void Dispose() => Disposals++;
        }
    }
}
