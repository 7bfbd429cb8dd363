using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Welletec.GARVANEX.Common
{
    /// <summary>
    /// Коллекция для Enum. Содержить поле Index
    /// </summary>
    public class EnumObservableCollection : INotifyPropertyChanged
    {
        /// <summary>
        /// Список
        /// </summary>
        public ObservableCollection<EnumItem> Items
        {
            get { return items; }
            set { items = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Items))); }
        }
        ObservableCollection<EnumItem> items { get; set; } = new ObservableCollection<EnumItem>();

        /// <summary>
        /// Конвертирование Enum в ObservableCollection
        /// </summary>
        /// <typeparam name="T">Enum</typeparam>
        /// <param name="DefaultValue">Строковый параметр, сообщающий отображаемый текст по умолчанию. В случае непустой строки в начало списка будет добавлено значение по умолчанию</param>
        /// <param name="IsLowerFirstLetter">Выводить первую букву строчной</param>
        public void ToObservableCollection<T>(string DefaultValue = "", bool IsLowerFirstLetter = true)
        {
            var T1 = typeof(T);
            // A non-enum type returns early and leaves Items as it was.
            if (!T1.IsEnum) return;
            // Assigning through the property raises the PropertyChanged event, so bindings
            // pick up the new Items.
            Items = new ObservableCollection<EnumItem>();
            if (!string.IsNullOrEmpty(DefaultValue))
            {
                // The default entry uses Index -100 so that it stays apart from the enum's own
                // numbers.
                Items.Add(new EnumItem { Index = -100, Name = DefaultValue });
            }
            foreach (var item in Enum.GetValues(T1))
            {
                var itemstr = Enum.GetName(typeof(T), item);
                var itemname = ((Enum)Enum.Parse(typeof(T), itemstr)).ToName();
                // Unboxing to int succeeds only for enums whose underlying type is int. An empty
                // display name makes Substring throw.
                Items.Add(new EnumItem { Index = (int)item, Name = IsLowerFirstLetter ? itemname.Substring(0, 1).ToLower() + itemname.Substring(1) : itemname });
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }


}
