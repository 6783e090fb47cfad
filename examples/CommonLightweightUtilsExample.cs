using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using CommonLightweightUtils.FileHandling.Revertable;

namespace Examples
{
    /// <summary>
    /// 003: a revertable file deployment into a working folder, deployed, reverted and re-deployed.
    /// </summary>
    internal static class CommonLightweightUtilsExample
    {
        public static void Run()
        {
            Console.WriteLine("CommonLightweightUtils: revertable file deployment");
            var root = Path.Combine(Path.GetTempPath(), "Deployment-" + Guid.NewGuid().ToString("N"));
            var source = Directory.CreateDirectory(Path.Combine(root, "Source")).FullName;
            var working = Directory.CreateDirectory(Path.Combine(root, "Working")).FullName;
            var backup = Path.Combine(root, "Backup");
            File.WriteAllText(Path.Combine(source, "Report.txt"), "new report");
            File.WriteAllText(Path.Combine(source, "Notes.txt"), "new notes");
            File.WriteAllText(Path.Combine(working, "Notes.txt"), "old notes");

            var deployedFiles = new Collection<string>();
            var logics = RevertableFileDeploymentLogicFactory.CreateRevertableDeploymentLogics(
                new[] { "Report.txt", "Notes.txt" }.Select(name => new FileDeploymentContext<string>(source, name, name)),
                context => context.FullFilePathAndName,
                working,
                backup,
                deployedFiles,
                (item, context) => Path.GetFileName(item) == context.FileName).ToList();

            logics.ForEach(logic => logic.PerformInitialDeployment());
            Print("deployed", working, backup);
            logics.ForEach(logic => logic.RevertDeployment());
            Print("reverted", working, backup);
            logics.ForEach(logic => logic.ReDeploy());
            Print("re-deployed", working, backup);
            logics.ForEach(logic => logic.Dispose());
            Print("disposed", working, backup);
            Directory.Delete(root, true);
        }

        private static void Print(string step, string working, string backup)
        {
            var notes = File.Exists(Path.Combine(working, "Notes.txt")) ? File.ReadAllText(Path.Combine(working, "Notes.txt")) : "none";
            Console.WriteLine($" {step} (Notes.txt: {notes})");
            Program.PrintFolder("working", working);
            Program.PrintFolder("backup ", backup);
        }
    }
}
