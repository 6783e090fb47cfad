using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using CommonLightweightUtils.Deployment;
using CommonLightweightUtils.DirectoryHandling;
using CommonLightweightUtils.DirectoryHandling.Deployment;
using CommonLightweightUtils.FileHandling;
using CommonLightweightUtils.FileHandling.Revertable;
using Xunit;

namespace Tests.CommonLightweightUtils
{
    public sealed class FileHandlingTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "clu-tests-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(_root))
                Directory.Delete(_root, true);
        }

        private string Folder(string name) => Directory.CreateDirectory(Path.Combine(_root, name)).FullName;

        private List<IRevertableDeploymentLogic> CreateLogics(string source, string working, Collection<string> deployed, params string[] fileNames)
            => RevertableFileDeploymentLogicFactory.CreateRevertableDeploymentLogics(
                fileNames.Select(name => new FileDeploymentContext<string>(source, name, name)),
                context => context.FullFilePathAndName,
                working,
                Path.Combine(_root, "backup"),
                deployed,
                (item, context) => Path.GetFileName(item) == context.FileName).ToList();

        [Fact]
        public void Revertable_file_deployment_deploys_reverts_redeploys_and_cleans_its_backup()
        {
            var source = Folder("source");
            var working = Folder("working");
            File.WriteAllText(Path.Combine(source, "new.txt"), "new");
            File.WriteAllText(Path.Combine(source, "same.txt"), "replacement");
            File.WriteAllText(Path.Combine(working, "same.txt"), "original");
            var deployed = new Collection<string>();
            var logics = CreateLogics(source, working, deployed, "new.txt", "same.txt");

            logics.ForEach(logic => logic.PerformInitialDeployment());
            Assert.Equal("replacement", File.ReadAllText(Path.Combine(working, "same.txt")));
            logics.ForEach(logic => logic.RevertDeployment());
            Assert.False(File.Exists(Path.Combine(working, "new.txt")));
            Assert.Equal("original", File.ReadAllText(Path.Combine(working, "same.txt")));
            logics.ForEach(logic => logic.ReDeploy());
            Assert.Equal("new", File.ReadAllText(Path.Combine(working, "new.txt")));
            Assert.Equal("replacement", File.ReadAllText(Path.Combine(working, "same.txt")));
            Assert.Equal(2, deployed.Count);
            logics.ForEach(logic => logic.Dispose());

            Assert.Empty(Directory.GetFiles(Path.Combine(_root, "backup")));
        }

        [Fact]
        public void Zip_deployment_replaces_a_file_in_the_working_folder_and_restores_it_on_revert()
        {
            var unpacked = Folder("unpacked");
            var working = Folder("working");
            File.WriteAllText(Path.Combine(unpacked, "same.txt"), "replacement");
            File.WriteAllText(Path.Combine(working, "same.txt"), "original");
            var logic = RevertableFileDeploymentLogicFactory.CreateRevertableDeploymentLogicsZip(
                new[] { new FileDeploymentContext<string>(unpacked, "same.txt", "same.txt") },
                Path.Combine(_root, "backup"),
                working,
                new Collection<string>(),
                context => context.FullFilePathAndName,
                (item, context) => Path.GetFileName(item) == context.FileName).Single();

            logic.PerformInitialDeployment();
            Assert.Equal("replacement", File.ReadAllText(Path.Combine(working, "same.txt")));
            logic.RevertDeployment();

            Assert.Equal("original", File.ReadAllText(Path.Combine(working, "same.txt")));
        }

        [Fact]
        public void Revertable_file_deployment_copies_from_a_mixed_case_source_folder()
        {
            var source = Folder("MixedCase Source");
            File.WriteAllText(Path.Combine(source, "Data.txt"), "data");
            var working = Folder("working");

            CreateLogics(source, working, new Collection<string>(), "Data.txt").Single().PerformInitialDeployment();

            Assert.True(File.Exists(Path.Combine(working, "Data.txt")));
        }

        [Fact]
        public void Directory_deployment_reverts_into_backup_and_redeploys()
        {
            var source = Folder("raw");
            File.WriteAllText(Path.Combine(source, "a.bin"), "a");
            var working = Folder("work");
            var backup = Path.Combine(_root, "directory-backup");
            var deployed = new Collection<string>();
            var repository = new BackupableDirectoryRepository<string, string>(working, backup, deployed,
                context => context.FullPath, (item, context) => item == context.FullPath);
            var logic = new RevertableRawDataDirectoryDeploymentLogic<string, string>(
                new DirectoryDeploymentContext<string>(working, "Dataset", "context"), source, repository);
            var deployedFile = Path.Combine(working, "Dataset", "a.bin");

            logic.PerformInitialDeployment();
            Assert.True(File.Exists(deployedFile));
            logic.RevertDeployment();
            Assert.False(Directory.Exists(Path.Combine(working, "Dataset")));
            Assert.Empty(deployed);
            logic.ReDeploy();
            Assert.True(File.Exists(deployedFile));
            logic.Dispose();

            var descriptors = new List<DirectoryBackupDescriptor> { new DirectoryBackupDescriptor(working, backup, "Dataset", "saved") };
            DirectoryHandler.RemoveAttributesRecursive(new DirectoryInfo(Path.Combine(working, "Dataset")), FileAttributes.ReadOnly);
            descriptors.MoveToBackup();
            Assert.True(File.Exists(Path.Combine(backup, "saved", "a.bin")));
            descriptors.RestoreDirectories();
            Assert.True(File.Exists(deployedFile));
            descriptors.DeleteBackupDirectories();
        }

        [Fact]
        public void Temp_folder_clean_up_removes_the_folder_and_lists_what_it_held()
        {
            var temp = Folder("temp");
            Directory.CreateDirectory(Path.Combine(temp, "sub"));
            File.WriteAllText(Path.Combine(temp, "sub", "file.tmp"), "x");

            var removed = TempFolderCleanUp.SafeCleanUp(temp);

            Assert.Equal(2, removed.Count);
            Assert.False(Directory.Exists(temp));
            Assert.Empty(TempFolderCleanUp.SafeCleanUp(temp));
        }
    }
}
