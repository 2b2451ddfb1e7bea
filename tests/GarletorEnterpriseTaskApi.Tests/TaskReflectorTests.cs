/*
 * Compiles small task classes with the CodeDom C# compiler into a Tasks.dll in a new temporary
 * folder, then runs TaskReflector on that assembly and reads the XML catalogue it writes. One test
 * checks which types become Task elements and what settings and property flags they carry. Another
 * checks that a property of interface type is listed. The last checks that a property marked for a
 * role without the accessor that role needs makes Reflect throw InvalidOperationException, with
 * the attribute named in the message.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Garletor.Enterprise.Api.DataContract.Platform;
using Garletor.Enterprise.TaskApi;
using Microsoft.CSharp;
using Xunit;

namespace GarletorEnterpriseTaskApi.Tests
{
    public class TaskReflectorTests
    {
        /// <summary>
        /// Prepended to every source so the attributes and base classes can be written unqualified.
        /// </summary>
        private const string Usings =
            "using Garletor.Enterprise.Api.DataContract.Platform; using Garletor.Enterprise.TaskApi;\n";

        /// <summary>Compiles a small task assembly into a temporary folder and returns its path.</summary>
        private static string CompileTaskAssembly(string source)
        {
            // Each compile gets its own folder, so two assemblies both named Tasks.dll do not
            // overwrite each other.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var parameters = new CompilerParameters { OutputAssembly = Path.Combine(folder, "Tasks.dll") };
            parameters.ReferencedAssemblies.Add(typeof(GarletorEnterpriseTaskAttribute).Assembly.Location);
            parameters.ReferencedAssemblies.Add(typeof(BusinessTask).Assembly.Location);
            parameters.ReferencedAssemblies.Add(typeof(log4net.ILog).Assembly.Location);
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(parameters, Usings + source);
            // The compiler errors are joined into the failure message so a bad source shows what
            // failed.
            Assert.False(results.Errors.HasErrors, string.Join("\n", results.Errors.Cast<CompilerError>()));
            return parameters.OutputAssembly;
        }

        [Fact]
        public void CatalogueListsEachConcreteMarkedTaskWithItsSettingsAndProperties()
        {
            // One concrete marked task, one abstract marked task and one unmarked class. Only the
            // concrete marked one should appear.
            string assembly = CompileTaskAssembly(
                "[GarletorEnterpriseTask, GarletorTaskDescription(\"Count\", \"Counts words\"), GarletorTaskConcurrency(true, 3)]\n" +
                "[GarletorTaskFileBatching(ItemBatchMode.SingleSourceItem)]\n" +
                "public class CountTask : BusinessTask {\n" +
                "  [Mandatory] public string Text { set { } }\n" +
                "  [ExecutionResult] public int Count { get; set; }\n" +
                "}\n" +
                "[GarletorEnterpriseTask] public abstract class BaseTask : ExecutableTask { }\n" +
                "public class Helper { }\n");
            string output = Path.Combine(Path.GetDirectoryName(assembly), "tasks.xml");

            new TaskReflector().Reflect(assembly, output);

            XElement task = XDocument.Load(output).Root.Elements("Task").Single();
            // The type name is assembly-qualified, so it starts with the class name and then the
            // assembly name Tasks.
            Assert.StartsWith("CountTask, Tasks,", (string)task.Attribute("Type"));
            Assert.Equal("Counts words", (string)task.Element("Display").Attribute("Description"));
            Assert.Equal("True|3", task.Element("Concurrency").Attribute("Allow").Value + "|" + task.Element("Concurrency").Attribute("Max").Value);
            Assert.Equal("SingleSourceItem", (string)task.Element("Batching").Attribute("Mode"));
            var properties = task.Element("Properties").Elements("Property").ToDictionary(p => (string)p.Attribute("Name"));
            // EncryptedTicket is not declared in the source, so it comes from the BusinessTask
            // base class.
            Assert.Equal(new[] { "Count", "EncryptedTicket", "Text" }, properties.Keys.OrderBy(k => k).ToArray());
            XElement text = properties["Text"];
            // Text has only a setter and is mandatory, so it is listed as mandatory input and not
            // as output.
            Assert.Equal("True|True|False", text.Attribute("Mandatory").Value + "|" + text.Attribute("Input").Value + "|" + text.Attribute("Output").Value);
            Assert.Equal("True", (string)properties["Count"].Attribute("ExecutionResult"));
            // An int property is reported with base type ValueType.
            Assert.Equal("ValueType", (string)properties["Count"].Attribute("BaseType"));
        }

        [Fact]
        public void CatalogueListsAPropertyOfInterfaceType()
        {
            string assembly = CompileTaskAssembly(
                "[GarletorEnterpriseTask] public class ListTask : ExecutableTask { public System.Collections.IList Items { get; set; } }");
            string output = Path.Combine(Path.GetDirectoryName(assembly), "tasks.xml");

            new TaskReflector().Reflect(assembly, output);

            XElement task = XDocument.Load(output).Root.Elements("Task").Single();
            Assert.Contains(task.Element("Properties").Elements("Property"), p => (string)p.Attribute("Name") == "Items");
        }

        [Fact]
        public void MarkedPropertiesMustHaveTheAccessorTheirRoleNeeds()
        {
            // Mandatory with only a getter, and ExecutionResult with only a setter. CountTask
            // above shows that the passing forms have a setter and a getter respectively.
            string mandatory = CompileTaskAssembly(
                "[GarletorEnterpriseTask] public class BadTask : ExecutableTask { [Mandatory] public string Text { get { return null; } } }");
            string result = CompileTaskAssembly(
                "[GarletorEnterpriseTask] public class BadTask : ExecutableTask { [ExecutionResult] public string Text { set { } } }");

            // The output path is the assembly path with .xml appended, next to the assembly.
            var e = Assert.Throws<InvalidOperationException>(() => new TaskReflector().Reflect(mandatory, mandatory + ".xml"));
            Assert.Contains("[Mandatory]", e.Message);
            e = Assert.Throws<InvalidOperationException>(() => new TaskReflector().Reflect(result, result + ".xml"));
            Assert.Contains("[ExecutionResult]", e.Message);
        }
    }
}
