using System;

namespace Welletec.Reports
{
    /// <summary>
    /// Template data of a document: the build scripts, the attributes and the output models. The
    /// scripts' names and signatures are fixed; only their bodies are stored.
    /// </summary>
    public class DocumentTemplateData : StatefulElement
    {
        internal DocumentTemplateData(Document document) : base(StatefulElementState.New)
        {
            Document = document ?? throw new ArgumentNullException(nameof(document));
            Attributes = new AttributeCollection(this);
            OutputModels = new OutputModelCollection(this);
            BeforeBuildScript = CreateScript("BeforeBuild", "BeforeBuildDocumentEventArgs", null);
            AfterBuildScript = CreateScript("AfterBuild", "DocumentBuilderEventArgs", null);
            RebuildProcessableTreeScript = CreateRebuildScript(null);
        }

        internal DocumentTemplateData(DataModels.DocumentTemplateData data, Document document)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));
            Document = document ?? throw new ArgumentNullException(nameof(document));
            Attributes = new AttributeCollection(data.Attributes, this);
            OutputModels = new OutputModelCollection(data.OutputModels, this);
            BeforeBuildScript = CreateScript("BeforeBuild", "BeforeBuildDocumentEventArgs", data.BeforeBuildScript);
            AfterBuildScript = CreateScript("AfterBuild", "DocumentBuilderEventArgs", data.AfterBuildScript);
            RebuildProcessableTreeScript = CreateRebuildScript(data.RebuildProcessableTreeScript);
        }

        public Document Document { get; }

        public AttributeCollection Attributes { get; }

        public OutputModelCollection OutputModels { get; }

        public ScriptFunction BeforeBuildScript { get; }

        public ScriptFunction AfterBuildScript { get; }

        /// <summary>Gets the objects tree and the template; returns the tree to build from (null keeps the given one).</summary>
        public ScriptFunction RebuildProcessableTreeScript { get; }

        internal DataModels.DocumentTemplateData ToDataModel()
        {
            var data = new DataModels.DocumentTemplateData
            {
                BeforeBuildScript = BeforeBuildScript.ToDataModel(),
                AfterBuildScript = AfterBuildScript.ToDataModel(),
                RebuildProcessableTreeScript = RebuildProcessableTreeScript.ToDataModel(),
            };
            foreach (var attribute in Attributes)
                data.Attributes.Add(attribute.ToDataModel());
            foreach (var model in OutputModels)
                data.OutputModels.Add(model.ToDataModel());
            return data;
        }

        protected override void OnStateChangedOverride()
        {
            base.OnStateChangedOverride();
            if (State == StatefulElementState.Changed)
                Document.SetState(StatefulElementState.Changed);
        }

        private ScriptFunction CreateScript(string name, string argumentsType, DataModels.ScriptFunction data)
        {
            var script = new DataModels.ScriptFunction { Name = name, ReturnType = "void", IsSystem = true };
            script.Arguments.Add(new Tuple<string, string>(argumentsType, "args"));
            if (data != null)
                script.Body = data.Body;
            return new ScriptFunction(script, this);
        }

        private ScriptFunction CreateRebuildScript(DataModels.ScriptFunction data)
        {
            var script = new DataModels.ScriptFunction { Name = "RebuildProcessableTree", ReturnType = "ProcessableObjectTree", IsSystem = true };
            script.Arguments.Add(new Tuple<string, string>("ProcessableObjectTree", "tree"));
            script.Arguments.Add(new Tuple<string, string>("Document", "template"));
            if (data != null)
                script.Body = data.Body;
            return new ScriptFunction(script, this);
        }
    }
}
