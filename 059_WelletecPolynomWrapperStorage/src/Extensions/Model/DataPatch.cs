/*
 * Exposes a stored patch record to callers as a model object, forwarding every property to the
 * IDataPatchData it wraps, so the wrapper itself holds no values. Apply marks the patch as applied
 * once and stamps the time. Delete removes the data object. When the engine reports that a member
 * changed, the override raises PropertyChanged under the same name for the wrapper's properties.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Storage.Extensions.Model;
using JetBrains.Annotations;
using System;

namespace Welletec.Polynom.Wrapper.Storage.Extensions.Model
{
    /// <summary>
    /// Патч возможностей системы.
    /// </summary>
    [ModelWrapper(typeof(DataPatchData))]
    [PublicAPI]
    public class DataPatch : ModelObject, IDataPatch
    {
        #region Конструкторы

        /// <summary>
        /// The data object and registry go to ModelObject; all later reads and writes use the Data
        /// property below.
        /// </summary>
        public DataPatch(IDataPatchData data, IModelRegistry registry, ISubscriptionsManager subscriptionsManager)
            : base(data, subscriptionsManager, registry)
        {
        }

		#endregion

	    #region Методы

	    /// <summary>
	    /// Does nothing once applied, so DateOfApplied keeps the time of the first call; a second
	    /// call leaves both values as they are.
	    /// </summary>
	    public void Apply()
	    {
		    if (!Applied)
		    {
				Applied = true;
				// DateTime.Now is local time, the same clock CreateDataPatch uses for
				// DateOfCreation.
				DateOfApplied = DateTime.Now;
		    }
	    }

		public void Delete()
		{
			// Deletes the underlying data object; the wrapper does nothing more here.
			Data.PrivateDelete();
		}

        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);

            // Member names map one-to-one onto wrapper property names; a name not listed gets only
            // the base handling.
            switch (memberName)
            {
				case "Name":
					OnPropertyChanged("Name");
					break;
				case "Description":
					OnPropertyChanged("Description");
					break;
				case "Applied":
					OnPropertyChanged("Applied");
					break;
				case "DateOfApplied":
					OnPropertyChanged("DateOfApplied");
					break;
				case "DateOfCreation":
					OnPropertyChanged("DateOfCreation");
					break;
				case "ProductVersion":
					OnPropertyChanged("ProductVersion");
					break;
            }
        }

        #endregion

        #region Свойства

	    public bool Applied
	    {
		    get => Data.Applied;
		    set => Data.Applied = value;
	    }

	    public DateTime DateOfApplied
	    {
		    get => Data.DateOfApplied;
			set => Data.DateOfApplied = value;
	    }

		public DateTime DateOfCreation
		{
			get => Data.DateOfCreation;
			set => Data.DateOfCreation = value;
		}

		public string ProductVersion
		{
			get => Data.ProductVersion;
			set => Data.ProductVersion = value;
		}

		#endregion

		#region Other Properties

		public string Name
		{
			get => Data.Name;
			set => Data.Name = value;
		}

		/// <summary>
		/// Narrows the base data to IDataPatchData so each property can reach the typed members.
		/// </summary>
		private IDataPatchData Data
		{
			get { return (IDataPatchData)base.Data; }
		}

		public string Description
		{
			get => Data.Description;
			set => Data.Description = value;
		}

		#endregion

		#region Other Properties

		public Guid Id
		{
			get => Data.Id;
			set => Data.Id = value;
		}

		#endregion
	}
}
