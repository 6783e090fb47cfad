using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Caching;
using System.Threading;
using CommonLightweightUtils.PropertyAccessor;
using CommonLightweightUtils.PropertyChanged;
using MileDex;
using MileDex.WPF.Commanding;
using MileDex.WPF.Toolkit;
using Xunit;

namespace Tests.MileDex
{
    public sealed class UtilityTests : IDisposable
    {
        private static readonly object ClickEvent = new object();

        private readonly string _root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "miledex-" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose() => Directory.Delete(_root, true);

        private sealed class Person : BindableBase
        {
            private string _name;
            private int _age;

            public string Name
            {
                get => _name;
                set => SetPropertyAndNotifyIfChanged(ref _name, value, nameof(Name), nameof(Greeting));
            }

            public int Age
            {
                get => _age;
                set => SetProperty(new PropertyAccessor<int>(() => _age, v => _age = v), value);
            }

            public string Greeting => "Hello " + Name;
        }

        [Fact]
        public void Application_data_folder_is_made_once_without_spaces()
        {
            var path = ApplicationInfo.ApplicationDataPath;

            Assert.StartsWith(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), path);
            Assert.DoesNotContain(" ", path);
            Assert.True(Directory.Exists(path));
            Assert.Same(path, ApplicationInfo.ApplicationDataPath);
        }

        [Fact]
        public void Folder_and_file_utilities()
        {
            var folder = Path.Combine(_root, "data");
            Assert.True(FolderUtils.TryCreateSubDirectory(Path.Combine(folder, "sub")));
            File.WriteAllText(Path.Combine(folder, "a.txt"), "a");
            File.WriteAllText(Path.Combine(folder, "sub", "b.txt"), "b");

            Assert.Equal(2, folder.GetFileCount());
            Assert.Equal(1, folder.GetFileCount(false));
            Assert.Equal(2, IOExtensions.GetAllFiles(Path.Combine(folder, "*.txt")).Count());
            Assert.Equal("sub", IOExtensions.GetLastDirectoryPart(Path.Combine(folder, "sub")));
            Assert.Equal(folder + "_1", IOExtensions.GetUniqueDirectory(folder));
            IOExtensions.CopyDirectory(folder, Path.Combine(_root, "copy"));
            Assert.True(File.Exists(Path.Combine(_root, "copy", "sub", "b.txt")));
            Assert.True(IOExtensions.DeleteFileAndParentFolderIfEmpty(Path.Combine(folder, "sub", "b.txt")));
            Assert.False(Directory.Exists(Path.Combine(folder, "sub")));
            Assert.True(FolderUtils.DeleteDirectory(folder));
            Assert.False(Directory.Exists(folder));
        }

        [Fact]
        public void Project_archives_are_parsed_read_and_unpacked()
        {
            var archive = Path.Combine(_root, "survey.e4x");
            using (var zip = ZipFile.Open(archive, ZipArchiveMode.Create))
            using (var writer = new StreamWriter(zip.CreateEntry("img/photo.txt").Open()))
                writer.Write("inside");
            var parser = new ProjectPathParser();
            parser.Parse(archive + @"\img\photo.txt");

            Assert.True(ProjectPathParser.IsPathToArchive(archive));
            Assert.Equal((true, archive, @"\img\photo.txt"), (parser.ProjectIsArchive, parser.PathToProject, parser.PathToResource));
            using (var entry = VevaCore.IO.ProjectSerializer.ReadMemoryStreamFromZipFileEntry(parser.PathToProject, parser.PathToResource))
                Assert.Equal("inside", new StreamReader(entry).ReadToEnd());
            Assert.Null(VevaCore.IO.ProjectSerializer.ReadMemoryStreamFromZipFileEntry(archive, "missing"));
            var target = Directory.CreateDirectory(Path.Combine(_root, "unpacked")).FullName;
            Assert.True(FolderUtils.UnzipToFolder(archive, target));
            Assert.True(File.Exists(Path.Combine(target, "img", "photo.txt")));
            Assert.False(File.Exists(archive));
            parser.Parse(Path.Combine(_root, "e4x notes", "a.txt"));
            Assert.Null(parser.ProjectIsArchive);
            Assert.True(ProjectPathParser.IsPathToArchive("SURVEY.E4X"));
        }

        [Fact]
        public void Names_from_lambdas()
        {
            var person = new Person();

            Assert.Equal("Name", SysUtils.GetPropertyName(() => person.Name));
            Assert.Throws<ArgumentException>(() => SysUtils.GetPropertyName(() => person.Name, "Property"));
            Assert.Equal("Width", SysUtils.GetDependencyPropertyShortName("WidthProperty"));
            Assert.Equal("Click", SysUtils.GetEventShortName(() => ClickEvent));
        }

        [Fact]
        public void Exif_position_and_date_are_read_from_a_jpeg()
        {
            var photo = Path.Combine(_root, "photo.jpg");
            ExifJpeg.Write(photo, "2024:05:06 07:08:09", (47, 30, 0), 'N', (8, 15, 0), 'W', 420);

            Assert.True(SysUtils.GetExifGps(photo, out var longitude, out var latitude, out var altitude));
            Assert.Equal((-8.25, 47.5, 420d), (longitude, latitude, altitude));
            Assert.True(SysUtils.GetExifDateTime(photo, out var taken));
            Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9), taken);
            File.WriteAllText(photo, "no image");
            Assert.False(SysUtils.GetExifGps(photo, out _, out _, out _));
        }

        [Fact]
        public void Reason_providable_commands_report_why_and_composites_announce_registrations()
        {
            var person = new Person();
            var executed = 0;
            var command = new ReasonProvidableCommand(() => executed++,
                () => new CanExecuteInfo(person.Age >= 18, "adults only"));
            command.ObservesProperty(() => person.Age);
            var raised = 0;
            command.CanExecuteChanged += (s, e) => raised++;
            var composite = new CompositeCommand();
            var registrations = new Collection<NotifyCommandRegistrationAction>();
            composite.CommandRegistrationChanged += (s, e) => registrations.Add(e.Action);

            Assert.False(composite.CanExecute(null));
            composite.RegisterCommand(command);
            Assert.False(composite.CanExecute(null));
            Assert.Equal("adults only", command.CanExecuteInfos.Single().Reason);
            person.Age = 20;
            Assert.True(composite.CanExecute(null));
            composite.Execute(null);
            composite.UnregisterCommand(command);

            Assert.Equal(1, executed);
            Assert.Equal(1, raised);
            Assert.Equal("Registered,Unregistered", string.Join(",", registrations));
            Assert.Throws<InvalidOperationException>(() => { composite.RegisterCommand(command); composite.RegisterCommand(command); });
        }

        [Fact]
        public void Timeout_runner_needs_a_delay_and_refuses_to_run_once_disposed()
        {
            var runner = new TimeoutRunner("no delay", () => { });
            Assert.Throws<ArgumentException>(() => runner.Run());
            runner.Run(10_000);
            runner.Stop();
            runner.Dispose();

            Assert.Throws<ObjectDisposedException>(() => runner.Run(10));
            Assert.Throws<ArgumentNullException>(() => new TimeoutRunner("no action", null));
        }

        [Fact]
        public void Memory_cache_helpers_clear_and_trim()
        {
            var cache = new MemoryCache("test");
            for (var i = 0; i < 100; i++)
                cache.Add("key" + i, i, DateTimeOffset.MaxValue);

            cache.Limit(10 * 1024, 1024, 50);
            Assert.True(cache.GetCount() <= 50);
            cache.Clear();
            Assert.Equal(0, cache.GetCount());
        }

        [Fact]
        public void Bindable_base_sets_values_and_notifies_dependants()
        {
            var person = new Person { Age = 3 };
            var changes = new Collection<PropertyChangedEventArgs>();
            person.PropertyChanged += (s, e) => changes.Add(e);

            person.Name = "Ada";
            person.Name = "Ada";
            person.Age = 4;

            Assert.Equal(new[] { "Name", "Greeting", "Age" }, changes.Select(c => c.PropertyName));
            Assert.Equal("Ada", ((PropertyValueChangedEventArgs<string>)changes[0]).NewValue);
            Assert.Equal(4, person.Age);
        }

        [Fact]
        public void Find_process_returns_a_live_process_without_activating()
        {
            using (var current = Process.GetCurrentProcess())
            using (var found = SysUtils.FindProcess(current.ProcessName))
            {
                Assert.NotNull(found);
                Assert.False(found.HasExited);
            }
        }

        [Fact]
        public void UI_dispatcher_executes_before_anything_initialized_it()
        {
            var ran = false;
            var thread = new Thread(() => UIDispatcher.Execute(() => ran = true));
            thread.Start();
            thread.Join();

            Assert.True(ran);
        }
    }
}
