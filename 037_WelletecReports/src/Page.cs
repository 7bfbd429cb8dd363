/*
 * Models a document page: its size, identity, elements, attributes and, for templated documents,
 * template data. A page built for a new document starts in the New state with a fresh Guid, while
 * one rebuilt from data starts Normal and keeps its stored Id and size. Changed goes up to the
 * Document, while Normal and Destroyed go down to the elements, attributes and template data.
 * ToDataModel writes everything except MarkableEntities, which each constructor creates empty.
 */
using Welletec.Collections;

using System;

namespace Welletec.Reports
{
    public class Page : StatefulElement
    {

        internal Page(Document doc) : base(StatefulElementState.New)
        {   

            if (doc == null)
                throw new ArgumentNullException(nameof(doc));

            Document = doc;
            Id = Guid.NewGuid();
            _Width = 100;
            _Height = 100;

            MarkableEntities = new MarkableEntitySpace();
            Elements = new PageElementCollection(this);
            Attributes = new AttributeCollection(this);

            // Template data exists only for templated documents; otherwise TemplateData stays
            // null, which the null-conditional calls below handle.
            if (Document.Description.Type == DocumentType.Templated)
                TemplateData = new PageTemplateData(this);

        }


        internal Page(DataModels.Page data, Document doc) : base(StatefulElementState.Normal)
        {

            if (data == null)
                throw new ArgumentNullException(nameof(data));

            if (doc == null)
                throw new ArgumentNullException(nameof(doc));

            Document = doc;
            Id = data.Id;
            _Width = data.Width;
            _Height = data.Height;

            MarkableEntities = new MarkableEntitySpace();
            Elements = new PageElementCollection(data.Elements, this);
            Attributes = new AttributeCollection(data.Attributes, this);

            // A templated page loaded without stored template data gets a fresh one, so neither
            // constructor leaves TemplateData null for a templated document.
            if (Document.Description.Type == DocumentType.Templated)
                TemplateData = data.TemplateData != null ? new PageTemplateData(data.TemplateData, this): new PageTemplateData(this);

        }


        public Document Document { get; }
        

        public double Height
        {
            get => _Height;
            set => SetField(ref _Height, value);
        }


        public Guid Id { get; }


        public double Width
        {
            
            get => _Width;
           
            set => SetField(ref _Width, value);

        }


        public PageElementCollection Elements { get; }


        public AttributeCollection Attributes { get; }


        public PageTemplateData TemplateData { get; }
        

        public MarkableEntitySpace MarkableEntities { get; }


        internal DataModels.Page ToDataModel()
        {

            var data = new DataModels.Page();
            
            data.Id = Id;
            data.Height = _Height;
            data.Width = _Width;

            // Capacity is set up front so the lists need no resizing while they fill. Elements are
            // read through the base collection type's indexer.
            data.Elements.Capacity = Elements.Count;
            for (int i = 0; i < Elements.Count; i++)
                data.Elements.Add(((ProtectedObservableCollection<PageElement>)Elements)[i].ToDataModel());

            data.Attributes.Capacity = Attributes.Count;
            for (int i = 0; i < Attributes.Count; i++)
                data.Attributes.Add(Attributes[i].ToDataModel());

            // Null for pages of non-templated documents.
            data.TemplateData = TemplateData?.ToDataModel();

            return data;

        }
        
        
        protected override void OnStateChangingOverride(StatefulElementState newState)
        {

            base.OnStateChangingOverride(newState);

            // Destroying a page destroys every element, every attribute and the template data it
            // owns.
            if (newState == StatefulElementState.Destroyed)
            {
                
                foreach (var element in Elements)
                    element.SetState(StatefulElementState.Destroyed);
                
                foreach (var attribute in Attributes)
                    attribute.SetState(StatefulElementState.Destroyed);

                TemplateData?.SetState(StatefulElementState.Destroyed);

            }

        }
        
        
        protected override void OnStateChangedOverride()
        {

            base.OnStateChangedOverride();

            // A Changed page marks its document Changed; a return to Normal is cascaded down to
            // everything the page owns.
            if (State == StatefulElementState.Changed)
                Document.SetState(StatefulElementState.Changed);

            if (State == StatefulElementState.Normal)
            {
                
                foreach (var element in Elements)
                    element.SetState(StatefulElementState.Normal);

                foreach (var attribute in Attributes)
                    attribute.SetState(StatefulElementState.Normal);

                TemplateData?.SetState(StatefulElementState.Normal);

            }

        }


        private double _Height;

        private double _Width;

    }
}
