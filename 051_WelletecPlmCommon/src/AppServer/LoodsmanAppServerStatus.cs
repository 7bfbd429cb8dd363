using System;
using System.Xml.Serialization;

namespace Welletec.Plm.Common.AppServer;

[XmlRoot]
public record LoodsmanAppServerStatus
{
	DateTime timestampUTC;
	bool isLicenseOk;
	double apiCallDurationAvg;
	uint sessionCount;
	/// <summary>
	/// Starts as an empty string rather than null, so a status without an error still serializes an
	/// ErrorMessage element.
	/// </summary>
	string errorMessage = "";

	[XmlElement] public DateTime TimestampUtc { get => timestampUTC; set => timestampUTC = value; }
	[XmlElement] public bool IsLicenseOk { get => isLicenseOk; set => isLicenseOk = value; }
	/// <summary>Средняя длительность обработки Api-вызова на AppServer'е</summary>
	[XmlElement] public double ApiCallDurationAvg { get => apiCallDurationAvg; set => apiCallDurationAvg = value; }
	/// <summary>Текущее кол-во сессий установленных для с AppServer'ом данного инстанса</summary>
	[XmlElement] public uint SessionCount { get => sessionCount; set => sessionCount = value; }
	/// <summary>Сообщение об ошибке от сервиса AppServer</summary>
	[XmlElement] public string ErrorMessage { get => errorMessage; set => errorMessage = value; }

	public LoodsmanAppServerStatus()
	{
		// Every new instance is stamped with the current UTC time, including one built by
		// XmlSerializer; a deserialized TimestampUtc element then overwrites it.
		TimestampUtc = DateTime.UtcNow;
	}
}
