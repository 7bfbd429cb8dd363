using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace Welletec
{
	/// <summary>
	/// Объект, поддерживающий уведомления об изменении его свойств (то же, что <see cref="ObservableDynamicObject"/>, без динамики).
	/// </summary>
	public class ObservableObject : INotifyPropertyChanging, INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		public event PropertyChangingEventHandler PropertyChanging;

		protected static string GetPropertyName<T>(Expression<Func<T>> expr)
		{
			if (!(expr.Body is MemberExpression memberExpr))
			{
				throw new ArgumentException("Тело выражения должно быть ссылкой на свойство класса", nameof(expr));
			}

			return memberExpr.Member.Name;
		}

		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = "")
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		protected virtual void OnPropertyChanging([CallerMemberName] string propertyName = "")
		{
			PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));
		}

		protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = "")
		{
			if (EqualityComparer<T>.Default.Equals(field, value))
			{
				return false;
			}

			OnPropertyChanging(propertyName);
			field = value;
			OnPropertyChanged(propertyName);
			return true;
		}

		protected bool SetField<T>(Action<T> setter, T field, T value, [CallerMemberName] string propertyName = "")
		{
			if (EqualityComparer<T>.Default.Equals(field, value))
			{
				return false;
			}

			OnPropertyChanging(propertyName);
			setter(value);
			OnPropertyChanged(propertyName);
			return true;
		}
	}
}
