using System;
using System.ComponentModel;

namespace Welletec.Polynom.Api
{
	/// <summary>Объект-представитель модели.</summary>
	[Obsolete("Obsolete in version 22")]
	public interface IPresentableApiObject : IApiObject, INotifyPropertyChanged
	{
		/// <summary>Имя представления.</summary>
		[Obsolete("Obsolete in version 22")]
		string DisplayName { get; }
	}
}
