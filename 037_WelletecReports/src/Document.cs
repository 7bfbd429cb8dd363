using System.IO.Compression;
using OpenMcdf;
using Welletec.Reports.IO;
using Welletec.Reports.Pdf;

namespace Welletec.Reports
{
    /// <summary>
    /// A report or template document: its description, template data, pages and the files its images use.
    /// Loaded from and saved to the zip form; a V7 (compound file) template is converted on load.
    /// </summary>
    public class Document : StatefulElement, IDisposable
    {
        private Document(DataModels.Document data, StatefulElementState state) : base(state)
        {
            Id = data.Id;
            Description = new DocumentDescription(data.Description, this);
            FilesManager = new FilesManager(data.FilesManager);
            if (data.TemplateData != null || Description.Type == DocumentType.Templated)
                TemplateData = data.TemplateData != null ? new DocumentTemplateData(data.TemplateData, this) : new DocumentTemplateData(this);
            Pages = new PageCollection(data.Pages, this);
        }

        public Guid Id { get; set; }

        public DocumentDescription Description { get; }

        /// <summary>Template data (scripts, attributes, output models); null in a report.</summary>
        public DocumentTemplateData TemplateData { get; }

        public PageCollection Pages { get; }

        internal FilesManager FilesManager { get; }

        public static Document Create(DocumentType type)
        {
            var data = new DataModels.Document();
            data.Description.Type = type;
            return new Document(data, StatefulElementState.New);
        }

        public static Document Load(string fileName)
        {
            using var stream = File.OpenRead(fileName);
            return Load(stream);
        }

        /// <summary>
        /// Reads a document: the zip form, or a V7 compound file, which is converted.
        /// </summary>
        public static Document Load(Stream stream, DocumentLoadConfig config = null)
        {
            if (stream == null)
                throw new ArgumentNullException(nameof(stream));

            var buffer = new MemoryStream();
            stream.CopyTo(buffer);
            buffer.Position = 0;

            DataModels.Document data;
            if (buffer.Length >= 4 && buffer.GetBuffer()[0] == 0xD0 && buffer.GetBuffer()[1] == 0xCF)
            {
                using var storage = RootStorage.Open(buffer);
                using var reader = new CompoundFileReader(storage);
                data = reader.Read();
            }
            else
            {
                using var archive = new ZipArchive(buffer, ZipArchiveMode.Read);
                using var reader = new ZipFileReader(archive);
                data = reader.Read();
            }

            if (config?.Id != null)
            {
                data.Id = config.Id.Value;
                data.Description.DocumentId = config.Id.Value;
            }
            if (!string.IsNullOrEmpty(config?.Name) && string.IsNullOrEmpty(data.Description.Name))
                data.Description.Name = config.Name;

            return new Document(data, StatefulElementState.Normal);
        }

        public void Save(string fileName)
        {
            using var stream = File.Create(fileName);
            Save(stream);
        }

        /// <summary>Writes the document in the zip form.</summary>
        public void Save(Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException(nameof(stream));
            AvailabilityChecker.Check(this);

            using (var archive = new ZipArchive(stream, ZipArchiveMode.Create, true))
            using (var writer = new ZipFileWriter(archive))
                writer.Write(ToDataModel());
            SetState(StatefulElementState.Normal);
        }

        public void ToPdf(string file) => PdfBuilder.ToPdf(this, file);

        public void ToPdf(Stream stream) => PdfBuilder.ToPdf(this, stream);

        /// <summary>One PNG image a page.</summary>
        public IReadOnlyList<byte[]> ToImages() => PdfBuilder.ToImages(this);

        internal DataModels.Document ToDataModel()
        {
            var data = new DataModels.Document
            {
                Id = Id,
                Description = Description.ToDataModel(),
                TemplateData = TemplateData?.ToDataModel(),
                FilesManager = FilesManager.ToDataModel(),
            };
            data.Description.DocumentId = Id;
            foreach (var page in Pages)
                data.Pages.Add(page.ToDataModel());
            return data;
        }

        public void Dispose()
        {
            SetState(StatefulElementState.Destroyed);
            FilesManager.Dispose();
        }
    }

    /// <summary>What <see cref="Document.Load(Stream, DocumentLoadConfig)"/> sets on the loaded document.</summary>
    public class DocumentLoadConfig
    {
        public Guid? Id { get; set; }

        public string Name { get; set; }
    }

    /// <summary>Name, type and attributes of a document.</summary>
    public class DocumentDescription : StatefulElement
    {
        private string _Name;
        private DocumentType _Type;

        internal DocumentDescription(DataModels.DocumentDescription data, Document document)
        {
            Document = document;
            _Name = data.Name;
            _Type = data.Type;
            ExternalId = data.ExternalId;
            Creator = data.Creator;
            Attributes = new AttributeCollection(data.Attributes, this);
        }

        public Document Document { get; }

        public string Name
        {
            get => _Name;
            set => SetField(ref _Name, value);
        }

        public DocumentType Type
        {
            get => _Type;
            set => SetField(ref _Type, value);
        }

        public string ExternalId { get; set; }

        public string Creator { get; set; }

        public AttributeCollection Attributes { get; }

        internal DataModels.DocumentDescription ToDataModel()
        {
            var data = new DataModels.DocumentDescription { Name = _Name, Type = _Type, ExternalId = ExternalId, Creator = Creator, DocumentId = Document.Id };
            foreach (var attribute in Attributes)
                data.Attributes.Add(attribute.ToDataModel());
            return data;
        }

        protected override void OnStateChangedOverride()
        {
            base.OnStateChangedOverride();
            if (State == StatefulElementState.Changed)
                Document.SetState(StatefulElementState.Changed);
        }
    }
}
