using Welletec.GARVANEX.Common;
using Microsoft.AspNetCore.Components;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace Welletec.GARVANEX.Console.Data
{ 
	/// <summary>
	/// Элемент расписания автоотправки архивов
	/// </summary>
	public class SheduleItem
	{
		/// <summary>
		/// День недели
		/// </summary>
		public WeekDay WeekDay { get; set; }

		/// <summary>
		/// Врямя запуска
		/// </summary>
		public TimeSpan? StartTime { get; set; }

		/// <summary>
		/// Выбрано в расписании
		/// </summary>
		public bool Selected { get; set; }

	}

	/// <summary>
	/// Расписание автоотправки архивов
	/// </summary>
	public class ActionShedule
	{
		public List<SheduleItem> Items { get; set; } = new List<SheduleItem>();

		public ActionShedule() 
		{
			var ob = typeof(WeekDay);
			// One item per enum member, all unselected at 12:00. The cast requires an int-based
			// enum.
			foreach (int Id in Enum.GetValues(ob))
			{
				Items.Add(new SheduleItem() { WeekDay = (WeekDay)Id, Selected = false, StartTime = new TimeSpan(12, 0, 0) });
			}
			// The member with value 0 sorts where WeekDay.Sunday does. OrderBy is stable, so ties
			// keep enum order.
			Items = Items.OrderBy(x => (int)x.WeekDay == 0 ? WeekDay.Sunday : x.WeekDay).ToList();
		}

		/// <summary>
		/// Copies the list and each item, so the copy can be edited independently.
		/// </summary>
		public ActionShedule(ActionShedule source)
		{
			foreach (var Item in source.Items)
			{
				Items.Add(new SheduleItem() { WeekDay = Item.WeekDay, StartTime = Item.StartTime, Selected = Item.Selected });
			}
		}

	}

	/// <summary>
	/// Параметры автоотправки архивов
	/// </summary>
	public class AutoTaskOptions
	{
		/// <summary>
		/// Опции автоотправки
		/// </summary>
		public SendOptions SendOptions { get; set; }

		/// <summary>
		/// Расписание
		/// </summary>
		public ActionShedule Shedule { get; set; } = new ActionShedule();

		/// <summary>
		/// Отправлять уведомления на почту
		/// </summary>
		public bool SendMailNotify { get; set; }

		/// <summary>
		/// Пытаться делать попытки проверок
		/// </summary>
		public bool RetryAttempts { get; set; }

		public AutoTaskOptions()
		{
		}

		public AutoTaskOptions(AutoTaskOptions source)
		{
			SendOptions = source.SendOptions;
			SendMailNotify = source.SendMailNotify;
			// The copy gets its own item list and its own items.
			Shedule = new ActionShedule(source.Shedule);
			RetryAttempts = source.RetryAttempts;
		}

		public override string ToString()
		{
			return SendOptions.ToName();
		}
	}
}
