namespace Welletec.Data.SimpleObjectModel
{
	/// <summary>
	///		The namespace contains Welletec SimpleObjectModel (SOM) classes.
	///		<para>Пространство имён содержит классы для работы с локальным и серверным хранилищами.</para>
	/// </summary>
	class NamespaceDoc
	{ }
}
