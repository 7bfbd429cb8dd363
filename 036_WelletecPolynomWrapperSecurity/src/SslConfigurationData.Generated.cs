/*
 * Typed wrapper over a runtime-model SslConfigurationData object. It holds a certificate path and
 * passphrase, a server name, a flag for remote certificate chain errors, and a link to one
 * RabbitMQ configuration object. Each property reads or writes its value through the base
 * member-value calls. The key is an attribute or role taken by position from the class's
 * AllMembers list, resolved on each access.
 */
using Welletec.Polynom.Wrapper.Common;

using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Exceptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Concurrency;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Runtimemodel;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Security
{
	public class SslConfigurationData : CoreObject, ISslConfigurationData
	{

		#region Constructors of the SslConfigurationData class CODE SKELETON VER 4.0.23.1

		/// <summary>
		/// Protected constructor. By default the object is Persistent and starts in the Proxy
		/// state.
		/// </summary>
		protected SslConfigurationData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Proxy) : base(objectManager, cls, identifier, storageType, state)
		{
		}


		/// <summary>
		/// Deletes current object.
		/// </summary>
		public void Delete()
		{
			PrivateDelete();
		}


		#endregion
		#region IStringInstanceRunTimeClass CODE SKELETON VER 4.0.23.1

		public static IRunTimeClass RunTimeClass()
		{
			// The classifier is looked up from the factory by this CLR type on every call, so
			// every accessor below repeats the lookup.
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(SslConfigurationData));
		}
		#endregion

		#region RTM - Properties CODE SKELETON VER 4.0.23.1

		public static IRunTimeAttribute AttributeCertificatePath
		{
			get
			{
				// Positions 0 to 3 are attributes and position 4 is the role. The properties below
				// are declared in a different order, so each one depends on its matching accessor,
				// not on where it sits in this file.
				return (IRunTimeAttribute)RunTimeClass().AllMembers[0];
			}
		}


		public static IRunTimeAttribute AttributeCertificatePassphrase
		{
			get
			{
				return (IRunTimeAttribute)RunTimeClass().AllMembers[1];
			}
		}


		public static IRunTimeAttribute AttributeServerName
		{
			get
			{
				return (IRunTimeAttribute)RunTimeClass().AllMembers[2];
			}
		}


		public static IRunTimeAttribute AttributeIgnoreRemoteCertificateChainErrors
		{
			get
			{
				return (IRunTimeAttribute)RunTimeClass().AllMembers[3];
			}
		}


		public static IRunTimeRole RoleRabbitMqConfiguration
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[4];
			}
		}


		#endregion
		#region RTM - XmlDocProperties CODE SKELETON VER 4.0.23.1

		public string CertificatePassphrase
		{
			get
			{
				// The passphrase is passed to the base member-value calls like any other string
				// attribute; this wrapper adds no handling of its own.
				return (string)GetMemberValue(AttributeCertificatePassphrase);
			}
			set
			{
				SetMemberValue(AttributeCertificatePassphrase, value);
			}
		}

		public string CertificatePath
		{
			get
			{
				return (string)GetMemberValue(AttributeCertificatePath);
			}
			set
			{
				SetMemberValue(AttributeCertificatePath, value);
			}
		}

		public bool IgnoreRemoteCertificateChainErrors
		{
			get
			{
				// Unboxed to bool, so a null stored value would throw rather than read as false.
				return (bool)GetMemberValue(AttributeIgnoreRemoteCertificateChainErrors);
			}
			set
			{
				SetMemberValue(AttributeIgnoreRemoteCertificateChainErrors, value);
			}
		}

		public string ServerName
		{
			get
			{
				return (string)GetMemberValue(AttributeServerName);
			}
			set
			{
				SetMemberValue(AttributeServerName, value);
			}
		}

		public IRabbitMqConfigurationData RabbitMqConfiguration
		{
			get
			{
				// Single-valued role: the getter casts to one IRabbitMqConfigurationData, and the
				// setter passes the new object to SetMemberValue.
				return (IRabbitMqConfigurationData)GetMemberValue(RoleRabbitMqConfiguration);
			}
			set
			{
				SetMemberValue(RoleRabbitMqConfiguration, value);
			}
		}

		#endregion
	}
}
