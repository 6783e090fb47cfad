using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using CommonLightweightUtils.Collections.OptimizedObservableCollection;
using CommonLightweightUtils.Collections.Synchronization;
using CommonLightweightUtils.Comparer;
using CommonLightweightUtils.Deployment;
using CommonLightweightUtils.DirectoryHandling;
using CommonLightweightUtils.FileHandling;
using UndoRedo.Core.Extensions;
using Xunit;

namespace Tests.UndoRedoCore
{
    public class CollectionEditTests
    {
        [Fact]
        public void Collection_edits_are_undone_and_redone()
        {
            var list = new List<string> { "a" };
            var add = list.ProvideUndoableAdd("b").Build();
            var remove = list.ProvideUndoableRemove("a").Build();
            var optimized = new OptimizedObservableCollection<string> { "x", "y" };
            var addRange = optimized.ProvideUndoableAddRange(ImmutableList.Create("p", "q")).Build();
            var removeRange = UniformedCollectionFactory.CreateFor(optimized).ProvideUndoableRemoveRange(ImmutableList.Create("x")).Build();
            var replace = optimized.ProvideUndoableReplace(ImmutableList.Create("y"), ImmutableList.Create("z")).Build();
            var visited = new List<string>();
            var forEach = ImmutableList.Create(1, 2).ProvideUndoableForEach(i => visited.Add("do " + i), i => visited.Add("undo " + i)).Build();

            add.Do();
            remove.Do();
            addRange.Do();
            removeRange.Do();
            replace.Do();
            var merge = optimized.ProvideUndoableMerge(ImmutableList.Create("P"), new LambdaEqualityComparer<string>((s, t) => string.Equals(s, t, StringComparison.OrdinalIgnoreCase), s => s.ToLowerInvariant().GetHashCode())).Build();
            merge.Do();
            forEach.Do();
            Assert.Equal(new[] { "b" }, list);
            Assert.Equal(new[] { "q", "z", "P" }, optimized);

            forEach.Undo();
            merge.Undo();
            replace.Undo();
            removeRange.Undo();
            addRange.Undo();
            remove.Undo();
            add.Undo();
            Assert.Equal(new[] { "a" }, list);
            Assert.Equal(new[] { "y", "x" }, optimized.OrderByDescending(s => s));
            Assert.Equal(new[] { "do 1", "do 2", "undo 1", "undo 2" }, visited);
        }

        [Fact]
        public void Replace_finalizes_the_removed_items()
        {
            var removed = new DisposableItem();
            var added = new DisposableItem();
            var collection = new OptimizedObservableCollection<DisposableItem> { removed };
            var replace = collection.ProvideUndoableReplace(ImmutableList.Create(removed), ImmutableList.Create(added)).Build();

            replace.Do();
            replace.Dispose();

            Assert.Equal((true, false), (removed.Disposed, added.Disposed));
        }

        [Fact]
        public void Range_edits_finalize_their_items()
        {
            var removed = new DisposableItem();
            var collection = new OptimizedObservableCollection<DisposableItem> { removed };
            var removeRange = collection.ProvideUndoableRemoveRange(ImmutableList.Create(removed)).Build();
            var notKept = new DisposableItem();
            var addRange = UniformedCollectionFactory.CreateFor(collection).ProvideUndoableAddRange(ImmutableList.Create(notKept)).Build();

            removeRange.Do();
            removeRange.Dispose();
            addRange.Do();
            addRange.Undo();
            addRange.Dispose();

            Assert.Equal((true, true), (removed.Disposed, notKept.Disposed));
        }

        [Fact]
        public void File_and_directory_removal_keeps_backups_until_finalized()
        {
            var root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "undo-io-" + Guid.NewGuid().ToString("N"))).FullName;
            try
            {
                var working = Directory.CreateDirectory(Path.Combine(root, "working")).FullName;
                var backup = Path.Combine(root, "backup");
                File.WriteAllText(Path.Combine(working, "file.txt"), "content");
                Directory.CreateDirectory(Path.Combine(working, "folder"));
                var proxies = new OptimizedObservableCollection<string> { "file proxy", "folder proxy" };
                var removeFile = new[] { new FileBackupDescriptor(working, backup, "file.txt", "file.bak") }
                    .ProvideUndoableFileRemoveRange(proxies, ImmutableList.Create("file proxy")).Build();
                var removeFolder = new[] { new DirectoryBackupDescriptor(working, backup, "folder", "folder.bak") }
                    .ProvideUndoableDirectoryRemoveRange(proxies, ImmutableList.Create("folder proxy")).Build();

                removeFile.Do();
                removeFolder.Do();
                Assert.Empty(proxies);
                Assert.Empty(Directory.GetFileSystemEntries(working));
                removeFile.Undo();
                removeFolder.Undo();
                Assert.True(File.Exists(Path.Combine(working, "file.txt")) && Directory.Exists(Path.Combine(working, "folder")));
                Assert.Equal(2, proxies.Count);
                removeFile.Do();
                removeFile.Dispose();

                Assert.False(File.Exists(Path.Combine(backup, "file.bak")));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        private sealed class RecordingDeployment : IRevertableDeploymentLogic
        {
            public List<string> Log { get; } = new List<string>();

            public void PerformInitialDeployment() => Log.Add("deploy");

            public void ReDeploy() => Log.Add("redeploy");

            public void RevertDeployment() => Log.Add("revert");

            public void Dispose() => Log.Add("dispose");
        }

        [Fact]
        public void Undoable_deployment_deploys_reverts_and_disposes_the_logics()
        {
            var logic = new RecordingDeployment();
            var action = logic.ProvideUndoableDeployment().WithDescription("deploy").Build();

            action.Do();
            action.Undo();
            action.Do();
            action.Dispose();

            Assert.Equal(new[] { "deploy", "revert", "redeploy", "dispose" }, logic.Log);
        }
    }
}
