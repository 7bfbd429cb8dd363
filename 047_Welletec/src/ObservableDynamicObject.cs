using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading;


namespace Welletec
{
	/// <summary>
	/// Представляет динамическиий объект, поддерживающий уведомления об изменении его свойств.
	/// </summary>
	public class ObservableDynamicObject : DynamicObject, INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// Происходит после изменения значения свойства.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Происходит перед изменением значения свойства.
		/// </summary>
		public event PropertyChangingEventHandler PropertyChanging;

		/// <summary>
		/// Получает имя свойства из лямбда-выражения.
		/// </summary>
		/// <typeparam name="T">Тип свойства.</typeparam>
		/// <param name="expr">Лямбда-выражение.</param>
		/// <returns>Имя свойства.</returns>
		/// <exception cref="ArgumentException">
		/// Параметр 'expr' не является лямбда-выражением или тело выражения не является ссылкой на свойство класса.
		/// </exception>
		protected static string GetPropertyName<T>(Expression<Func<T>> expr)
		{
			// The NodeType of an Expression<Func<T>> is always Lambda. The member check below
			// decides which expressions are accepted.
			if (expr.NodeType != ExpressionType.Lambda)
			{
				throw new ArgumentException("Значение должно быть lambda выражением", nameof(expr));
			}

			// Any member access passes, fields as well as properties. Only the member name is
			// returned, so () => Owner.Title yields "Title" whatever the owner is.
			if (!(expr.Body is MemberExpression))
			{
				throw new ArgumentException("Тело выражения должно быть ссылкой на свойство класса", nameof(expr));
			}

			var memberExpr = (MemberExpression)expr.Body;

			return memberExpr.Member.Name;
		}

		/// <summary>
		/// Инициирует событие <see cref="PropertyChanged"/>.
		/// </summary>
		/// <param name="propertyName">Имя изменившегося свойства. Если параметр опущен, то берется имя 
		/// вызывающего метода (использует атрибут <see cref="CallerMemberNameAttribute"/>).</param>
		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = "")
		{
			// Copies the current delegate into a local with an atomic read, so an unsubscribe on
			// another thread between the null check and the call cannot lead to invoking null.
			var handler = Interlocked.CompareExchange(ref PropertyChanged, null, null);
			if (handler == null)
			{
				return;
			}

			handler(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Инициирует событие <see cref="PropertyChanging"/>.
		/// </summary>
		/// <param name="propertyName">Имя изменяющегося свойства. Если параметр опущен, то берется имя 
		/// вызывающего метода (использует атрибут <see cref="CallerMemberNameAttribute"/>).</param>
		protected virtual void OnPropertyChanging([CallerMemberName] string propertyName = "")
		{
			// Same atomic read of the handler as in OnPropertyChanged.
			var handler = Interlocked.CompareExchange(ref PropertyChanging, null, null);
			if (handler == null)
			{
				return;
			}

			handler(this, new PropertyChangingEventArgs(propertyName));
		}

		/// <summary>
		/// Задает значение поля и оповещает подписчиков о его изменении.
		/// </summary>
		/// <typeparam name="T">Тип поля.</typeparam>
		/// <param name="field">Поле.</param>
		/// <param name="value">Значение поля.</param>
		/// <param name="propertyName">Имя свойства, связанного с полем. Если параметр опущен, то берется имя 
		/// вызывающего метода (использует атрибут <see cref="CallerMemberNameAttribute"/>).</param>
		/// <returns>true, если значение поля изменилось, иначе - false.</returns>
		protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = "")
		{
			// Values that EqualityComparer<T>.Default finds equal raise no events and return
			// false. The order is Changing, assign, Changed, so Changing handlers still see the
			// old value.
			if (EqualityComparer<T>.Default.Equals(field, value))
			{
				return false;
			}

			OnPropertyChanging(propertyName);

			field = value;

			OnPropertyChanged(propertyName);

			return true;
		}

		/// <summary>
		/// Задает значение поля и оповещает подписчиков о его изменении.
		/// </summary>
		/// <typeparam name="T">Тип поля.</typeparam>
		/// <param name="field">Поле.</param>
		/// <param name="value">Значение поля.</param>
		/// <param name="expr">Лямбда-выражение из которого будет получено имя свойства.</param>
		/// <returns>true, если значение поля изменилось, иначе - false.</returns>
		protected bool SetField<T>(ref T field, T value, Expression<Func<T>> expr)
		{
			if (EqualityComparer<T>.Default.Equals(field, value))
			{
				return false;
			}

			// The name is resolved only after the equality check, so a malformed expression throws
			// only when the value actually changes.
			var propertyName = GetPropertyName(expr);

			OnPropertyChanging(propertyName);

			field = value;

			OnPropertyChanged(propertyName);

			return true;
		}

		/// <summary>
		/// Задает значение поля с помощью делегата и оповещает подписчиков о его изменении.
		/// </summary>
		/// <typeparam name="T">Тип поля.</typeparam>
		/// <param name="setter">Делегат для задания значения поля.</param>
		/// <param name="field">Поле.</param>
		/// <param name="value">Значение поля.</param>
		/// <param name="propertyName">Имя свойства, связанного с полем. Если параметр опущен, то берется имя 
		/// вызывающего метода (использует атрибут <see cref="CallerMemberNameAttribute"/>).</param>
		/// <returns>true, если значение поля изменилось, иначе - false.</returns>
		protected bool SetField<T>(Action<T> setter, T field, T value, [CallerMemberName] string propertyName = "")
		{
			// Here field is the current value passed by copy and used only for the comparison. The
			// setter delegate does the actual store between the two notifications.
			if (EqualityComparer<T>.Default.Equals(field, value))
			{
				return false;
			}

			OnPropertyChanging(propertyName);

			setter(value);

			OnPropertyChanged(propertyName);

			return true;
		}

		/// <summary>
		/// Задает значение поля с помощью делегата и оповещает подписчиков о его изменении.
		/// </summary>
		/// <typeparam name="T">Тип поля.</typeparam>
		/// <param name="setter">Делегат для задания значения поля.</param>
		/// <param name="field">Поле.</param>
		/// <param name="value">Значение поля.</param>
		/// <param name="expr">Лямбда-выражение из которого будет получено имя свойства.</param>
		/// <returns>true, если значение поля изменилось, иначе - false.</returns>
		protected bool SetField<T>(Action<T> setter, T field, T value, Expression<Func<T>> expr)
		{
			if (EqualityComparer<T>.Default.Equals(field, value))
			{
				return false;
			}

			// As above, a malformed expression throws only on a real change, before any
			// notification or store.
			var propertyName = GetPropertyName(expr);

			OnPropertyChanging(propertyName);

			setter(value);

			OnPropertyChanged(propertyName);

			return true;
		}
	}
}
