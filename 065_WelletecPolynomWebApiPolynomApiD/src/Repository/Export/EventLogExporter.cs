/*
 * Builds an XML document from an event log tree by walking it depth-first from the root node and
 * adding one element per recognised node object. Start sizes the export first, then creates a
 * fresh Document with a Root element and hands it to AddXmlNode. AddXmlNode chooses an element
 * builder by the node object's type and recurses into the node's children under the new element.
 * Each builder appends its element to the parent and adds attributes from the record, leaving out
 * optional values that are absent. Cancellation stops the walk early and leaves a partial
 * Document, without an exception.
 */
using System.Globalization;
using System.Xml.Linq;
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Extensions;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Export
{
    /// <summary>
    /// Класс для экспорта дерева журнала событий в формат xml.
    /// </summary>
    public class EventLogExporter
    {
        #region XML-схема:
        private const string RootElementTag = "Root";
        private const string EventLogRootElementTag = "EventLogRoot";
        private const string SessionRecordsGroupElementTag = "SessionRecordsGroup";
        private const string TransactionRecordsGroupElementTag = "TransactionRecordsGroup";
        private const string EventRecordElementTag = "EventRecord";

        private const string ModuleNameAttributeTag = "ModuleName";
        private const string UserAttributeTag = "User";
        private const string ResultAttributeTag = "Result";
        private const string MachineNameAttributeTag = "MachineName";
        private const string OpeningTimeAttributeTag = "OpeningTime";
        private const string ClosingTimeAttributeTag = "ClosingTime";
        private const string MessageAttributeTag = "Message";
        private const string TypeAttributeTag = "Type";
        private const string TimeAttributeTag = "Time";
        private const string LoggedObjectAttributeTag = "LoggedObject";
        private const string LoggedObjectIdAttributeTag = "LoggedObjectId";
        private const string ReferenceAttributeTag = "Reference";
        #endregion
        
        /// <summary>
        /// Tree supplied at construction; both the sizing pass and the export read its RootNode.
        /// </summary>
        private readonly IEventLogTree _tree;
        /// <summary>
        /// Number of grandchildren of the root node, summed by CalculateMaxCount; it is added to
        /// and never reset.
        /// </summary>
        private int _maxCount;
        /// <summary>
        /// Counts depth-2 nodes whose subtrees have been fully exported, which is the same unit as
        /// _maxCount.
        /// </summary>
        private int _currentCount;

        /// <summary>
        /// Xml-документ, представляющий дерево журнала событий.
        /// </summary>
        public XDocument Document { get; private set; }

        /// <summary>
        /// Создает экземпляр класса.
        /// </summary>
        /// <param name="tree">Дерево журнала событий.</param>
        public EventLogExporter(IEventLogTree tree)
        {
            _tree = tree;
        }

        /// <summary>
        /// Sums the child counts of the root's direct children only, so a root with two children
        /// holding 3 and 5 nodes adds 8.
        /// </summary>
        private int CalculateMaxCount(CancellationToken cancellationToken = default)
        {
            foreach (var treeNode in _tree.RootNode.Children.ToList())
            {
                // On cancellation the loop stops and the partial sum stays in _maxCount.
                if (cancellationToken.IsCancellationRequested)
                {
                    break;
                }
                var childrenCount = treeNode.Children.Count;
                _maxCount += childrenCount;
            }

            return _maxCount;
        }

        /// <summary>
        /// Запускает экспорт дерева.
        /// </summary>
        /// <param name="cancellationToken">Токен отмены процесса экспорта.</param>
        public void Start(CancellationToken cancellationToken = default)
        {
            // Sizing runs before the document is built, and a new XDocument replaces any Document
            // from an earlier call.
            CalculateMaxCount(cancellationToken);
            Document = new XDocument();
            var rootElement = new XElement(RootElementTag);
            Document.Add(rootElement);
            var rootTreeNode = _tree.RootNode;
            // The root tree node is depth 0, its children depth 1 and their children depth 2.
            AddXmlNode(rootElement, rootTreeNode, 0, cancellationToken);
        }

        private void AddXmlNode(XElement currentXmlNode, ITreeNode currentNode, int depth, CancellationToken cancellationToken = default)
        {
            var apiObject = currentNode.NodeObject;
            XElement current = null;
            // The first matching case wins, so an object that implements several of these
            // interfaces gets the element of the earliest case.
            switch (apiObject)
            {
                case IEventLogRoot:
                {
                    current = AddEventLogRootXmlNode(currentXmlNode);
                    break;
                }
                case ISessionRecordsGroup sessionRecordsGroup:
                    current = AddSessionRecordsGroupXmlNode(currentXmlNode, sessionRecordsGroup);
                    break;
                case ITransactionRecordsGroup transactionRecordsGroup:
                    current = AddTransactionRecordsGroupXmlNode(currentXmlNode, transactionRecordsGroup);
                    break;
                case IEventRecord eventRecord:
                    current = AddEventRecordXmlNode(currentXmlNode, eventRecord);
                    break;
            }

            // A node whose object matches no case adds no element, and its whole subtree is
            // skipped.
            if (current == null)
            {
                return;
            }
            
            // Children are copied to a list before the loop, so the loop runs over that copy and
            // not over the live collection.
            foreach (var childNode in currentNode.Children.ToList())
            {
                // Breaking here leaves the remaining siblings out, and each caller further up also
                // stops at its next cancellation check.
                if (cancellationToken.IsCancellationRequested)
                {
                    break;
                }
                AddXmlNode(current, childNode, depth + 1, cancellationToken);
            }

            // Counted after the subtree is finished, so a depth-2 node is counted only once all
            // its descendants have been visited or cancellation broke the loop.
            if (depth == 2)
            {
                _currentCount++;
            }
        }

        private XElement AddEventLogRootXmlNode(XElement currentXmlNode)
        {
            var current = new XElement(EventLogRootElementTag);
            currentXmlNode.Add(current);

            return current;
        }

        private XElement AddSessionRecordsGroupXmlNode(XElement currentXmlNode, ISessionRecordsGroup sessionRecordsGroup)
        {
            var current = new XElement(SessionRecordsGroupElementTag);
            currentXmlNode.Add(current);
            
            var moduleName = sessionRecordsGroup.ModuleName;
            // ModuleName, MachineName and the result are added without checks, and XAttribute
            // throws on a null value, so these must be non-null.
            current.Add(new XAttribute(ModuleNameAttributeTag, moduleName));

            var user = sessionRecordsGroup.User;
            // When there is no user, the User attribute is left out instead of being written
            // empty.
            if (user != null)
            {
                var userDisplayName = user.DisplayName;
                current.Add(new XAttribute(UserAttributeTag, userDisplayName));
            }

            var result = sessionRecordsGroup.SessionResult;
            current.Add(new XAttribute(ResultAttributeTag, result));

            var machineName = sessionRecordsGroup.MachineName;
            current.Add(new XAttribute(MachineNameAttributeTag, machineName));

            var openingDateTime = sessionRecordsGroup.OpeningDateTime;
            current.Add(new XAttribute(OpeningTimeAttributeTag, DateTimeToString(openingDateTime)));

            var closingDateTime = sessionRecordsGroup.ClosingDateTime;
            // A closing time equal to default(DateTime) is treated as absent, and the ClosingTime
            // attribute is not written.
            if (closingDateTime != default)
            {
                current.Add(new XAttribute(ClosingTimeAttributeTag, DateTimeToString(closingDateTime)));
            }

            return current;
        }

        private XElement AddTransactionRecordsGroupXmlNode(XElement currentXmlNode, ITransactionRecordsGroup transactionRecordsGroup)
        {
            var current = new XElement(TransactionRecordsGroupElementTag);
            currentXmlNode.Add(current);

            var user = transactionRecordsGroup.User;
            if (user != null)
            {
                var userDisplayName = user.DisplayName;
                current.Add(new XAttribute(UserAttributeTag, userDisplayName));
            }
            
            var result = transactionRecordsGroup.Result;
            current.Add(new XAttribute(ResultAttributeTag, result));

            var openingDateTime = transactionRecordsGroup.OpeningDateTime;
            current.Add(new XAttribute(OpeningTimeAttributeTag, DateTimeToString(openingDateTime)));

            var closingDateTime = transactionRecordsGroup.ClosingDateTime;
            if (closingDateTime != default)
            {
                current.Add(new XAttribute(ClosingTimeAttributeTag, DateTimeToString(closingDateTime)));
            }

            return current;
        }

        private XElement AddEventRecordXmlNode(XElement currentXmlNode, IEventRecord eventRecord)
        {
            var current = new XElement(EventRecordElementTag);
            currentXmlNode.Add(current);

            var message = eventRecord.Message;
            current.Add(new XAttribute(MessageAttributeTag, message));

            var user = eventRecord.User;
            if (user != null)
            {
                var userDisplayName = user.DisplayName;
                current.Add(new XAttribute(UserAttributeTag, userDisplayName));
            }

            var result = eventRecord.Result;
            current.Add(new XAttribute(ResultAttributeTag, result));

            var type = eventRecord.Type;
            current.Add(new XAttribute(TypeAttributeTag, type));

            var dateTime = eventRecord.DateTime;
            current.Add(new XAttribute(TimeAttributeTag, DateTimeToString(dateTime)));

            var loggedObject = eventRecord.LoggedObject;
            if (loggedObject != null)
            {
                var loggedObjectName = loggedObject.GetName();
                current.Add(new XAttribute(LoggedObjectAttributeTag, loggedObjectName));
            }

            var loggedObjectId = eventRecord.LoggedObjectId;
            // An identifier equal to ApiObjectIdentifier.Empty is not written; any other
            // identifier is written as its string form, or as an empty string if ToString returns
            // null.
            if (!loggedObjectId.Equals(ApiObjectIdentifier.Empty))
            {
                current.Add(new XAttribute(LoggedObjectIdAttributeTag, loggedObjectId.ToString() ?? string.Empty));
            }

            var reference = eventRecord.Reference;
            if (reference != null)
            {
                var referenceObjectName = reference.Name;
                current.Add(new XAttribute(ReferenceAttributeTag, referenceObjectName));
            }

            return current;
        }

        private string DateTimeToString(DateTime dateTime)
        { 
            // Uses the current thread culture, so the same time is written in different formats on
            // machines or threads with different culture settings.
            return dateTime.ToString(CultureInfo.CurrentCulture);
        }
    }
}
