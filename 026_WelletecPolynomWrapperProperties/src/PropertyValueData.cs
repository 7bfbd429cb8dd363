namespace Welletec.Polynom.Wrapper.Properties
{
	using Welletec.Polynom.Common.Subscriptions;
	using Welletec.Polynom.Engine.Common.Interfaces;
	using Welletec.Polynom.Engine.Core.Entity;
	using Welletec.Polynom.Engine.Core.Interfaces;
	using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
	using Welletec.Polynom.Wrapper.Common;
	using Welletec.Polynom.Wrapper.Measurements;
	using Welletec.Polynom.Wrapper.Security;
	using Welletec.Polynom.Wrapper.Storage;

	/// <summary>
	/// Объект данных логического значения характеристики
	/// </summary>
	public partial interface IBooleanPropertyValueData : IPropValueData
	{
	}
	
	/// <summary>
	/// Объект данных целочисленного значения характеристики
	/// </summary>
	public partial interface IColorPropertyValueData : IPropValueData
	{
	}
}
