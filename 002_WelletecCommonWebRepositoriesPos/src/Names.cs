/*
 * Holds the names of PostgreSQL tables, columns and parameters as compile-time string constants
 * for building SQL text. Each nested class stands for one table. It carries TABLE_NAME plus Fields
 * with bare column names, Params with those names prefixed by _ParamPrefix, and, for all tables
 * except OrgUnits, TabledFields with the names qualified by the table. Params and TabledFields are
 * built from Fields by constant concatenation, so a column renamed in Fields carries over to its
 * other forms on the next build. Nothing here runs at run time or keeps state.
 */
using System;
using System.Collections.Generic;

namespace Welletec.Common.Web.Repositories.PostgreSQL
{
    /// <summary>
    /// Internal, so the constants are visible only within this assembly and any friend assemblies.
    /// Because every member is const, each use site gets the literal string copied in when it is
    /// compiled, and a change here takes effect only where the using code is rebuilt.
    /// </summary>
    internal static class Names
    {
        private const string _ParamPrefix = "@";

        /// <summary>
        /// Names for the AccessTokens table. TABLE_NAME also seeds every TabledFields entry below,
        /// so renaming the table here renames all of its qualified columns too.
        /// </summary>
        public static class AccessTokens
        {
            /// <summary>
            /// Mixed-case text. PostgreSQL folds unquoted identifiers to lower case, so written
            /// bare in SQL this matches accesstokens, and only inside double quotes does it keep
            /// its capitals. The same holds for every TABLE_NAME and column name in this class.
            /// </summary>
            public const string TABLE_NAME = "AccessTokens";
            /// <summary>
            /// Bare column names, for places where no table qualifier is wanted, such as an INSERT
            /// column list or a SET clause.
            /// </summary>
            public static class Fields
            {
                public const string ID = "Id";
                public const string SESSION_ID = "SessionId";
                public const string REFRESH_TOKEN = "RefreshToken";
                public const string CREATION_TIME = "CreationTime";
                public const string EXPIRATION_TIME = "ExpirationTime";
            }
            public static class Params
            {
                public const string ID = _ParamPrefix + Fields.ID;
                public const string SESSION_ID = _ParamPrefix + Fields.SESSION_ID;
                public const string REFRESH_TOKEN = _ParamPrefix + Fields.REFRESH_TOKEN;
                public const string CREATION_TIME = _ParamPrefix + Fields.CREATION_TIME;
                public const string EXPIRATION_TIME = _ParamPrefix + Fields.EXPIRATION_TIME;
            }
            /// <summary>
            /// Columns qualified by the table and a dot, e.g. REFRESH_TOKEN is
            /// 'AccessTokens.RefreshToken'. These tell same-named columns such as Id apart when one
            /// query reads AccessTokens together with another table.
            /// </summary>
            public static class TabledFields
            {
                public const string ID = TABLE_NAME + "." + Fields.ID;
                public const string SESSION_ID = TABLE_NAME + "." + Fields.SESSION_ID;
                public const string REFRESH_TOKEN = TABLE_NAME + "." + Fields.REFRESH_TOKEN;
                public const string CREATION_TIME = TABLE_NAME + "." + Fields.CREATION_TIME;
                public const string EXPIRATION_TIME = TABLE_NAME + "." + Fields.EXPIRATION_TIME;
            }
        }

        /// <summary>
        /// Names for the ActionsLog table. Its ID and USER_ID texts ('Id', 'UserId') occur in
        /// several other tables as well, so a query that reads it alongside them needs the
        /// TabledFields forms, e.g. 'ActionsLog.UserId'.
        /// </summary>
        public static class ActionsLog
        {
            public const string TABLE_NAME = "ActionsLog";
            public static class Fields
            {
                public const string ID = "Id";
                public const string TIMESTAMP = "Timestamp";
                public const string USER_ID = "UserId";
                public const string ACTION = "Action";
                public const string IS_SUCCEED = "IsSucceed";
                public const string REQUEST = "Request";
                public const string RESPONSE = "Response";
            }
            public static class Params
            {
                public const string ID = _ParamPrefix + Fields.ID;
                public const string TIMESTAMP = _ParamPrefix + Fields.TIMESTAMP;
                public const string USER_ID = _ParamPrefix + Fields.USER_ID;
                public const string ACTION = _ParamPrefix + Fields.ACTION;
                public const string IS_SUCCEED = _ParamPrefix + Fields.IS_SUCCEED;
                public const string REQUEST = _ParamPrefix + Fields.REQUEST;
                public const string RESPONSE = _ParamPrefix + Fields.RESPONSE;
            }
            /// <summary>
            /// Qualified forms such as 'ActionsLog.Timestamp'. SyncErrors.TabledFields.TIMESTAMP
            /// differs from it only in the table part ('SyncErrors.Timestamp').
            /// </summary>
            public static class TabledFields
            {
                public const string ID = TABLE_NAME + "." + Fields.ID;
                public const string TIMESTAMP = TABLE_NAME + "." + Fields.TIMESTAMP;
                public const string USER_ID = TABLE_NAME + "." + Fields.USER_ID;
                public const string ACTION = TABLE_NAME + "." + Fields.ACTION;
                public const string IS_SUCCEED = TABLE_NAME + "." + Fields.IS_SUCCEED;
                public const string REQUEST = TABLE_NAME + "." + Fields.REQUEST;
                public const string RESPONSE = TABLE_NAME + "." + Fields.RESPONSE;
            }
        }

        /// <summary>
        /// Names for the Attributes table. It has no ID column; NAME is its first column and is
        /// also the column text AttributesValues uses.
        /// </summary>
        public static class Attributes
        {
            public const string TABLE_NAME = "Attributes";
            public static class Fields
            {
                public const string NAME = "Name";
                public const string DESCRIPTION = "Description";
                public const string APPLICABILITY = "Applicability";
            }
            public static class Params
            {
                public const string NAME = _ParamPrefix + Fields.NAME;
                public const string DESCRIPTION = _ParamPrefix + Fields.DESCRIPTION;
                public const string APPLICABILITY = _ParamPrefix + Fields.APPLICABILITY;
            }
            /// <summary>
            /// 'Attributes.Name' against 'AttributesValues.Name' is what tells the two NAME columns
            /// apart when both tables appear in one query.
            /// </summary>
            public static class TabledFields
            {
                public const string NAME = TABLE_NAME + "." + Fields.NAME;
                public const string DESCRIPTION = TABLE_NAME + "." + Fields.DESCRIPTION;
                public const string APPLICABILITY = TABLE_NAME + "." + Fields.APPLICABILITY;
            }
        }

        public static class AttributesValues
        {
            public const string TABLE_NAME = "AttributesValues";
            public static class Fields
            {
                public const string NAME = "Name";
                public const string OWNER_ID = "OwnerId";
                public const string VALUE = "Value";
            }
            public static class Params
            {
                public const string NAME = _ParamPrefix + Fields.NAME;
                public const string OWNER_ID = _ParamPrefix + Fields.OWNER_ID;
                public const string VALUE = _ParamPrefix + Fields.VALUE;
            }
            /// <summary>
            /// VALUE becomes 'AttributesValues.Value', while Metadata.TabledFields.VALUE is
            /// 'Metadata.Value', so only the table part separates them.
            /// </summary>
            public static class TabledFields
            {
                public const string NAME = TABLE_NAME + "." + Fields.NAME;
                public const string OWNER_ID = TABLE_NAME + "." + Fields.OWNER_ID;
                public const string VALUE = TABLE_NAME + "." + Fields.VALUE;
            }
        }

        public static class Metadata
        {
            public const string TABLE_NAME = "Metadata";
            public static class Fields
            {
                public const string NAME = "Name";
                public const string VALUE = "Value";
            }
            public static class Params
            {
                public const string NAME = _ParamPrefix + Fields.NAME;
                public const string VALUE = _ParamPrefix + Fields.VALUE;
            }
            public static class TabledFields
            {
                public const string NAME = TABLE_NAME + "." + Fields.NAME;
                public const string VALUE = TABLE_NAME + "." + Fields.VALUE;
            }
        }

        /// <summary>
        /// Names for the OrgUnits table. It defines Fields and Params only, so a qualified form
        /// such as 'OrgUnits.ParentId' has to be built from TABLE_NAME, '.' and a Fields entry, the
        /// way the other tables' TabledFields are.
        /// </summary>
        public static class OrgUnits
        {
            public const string TABLE_NAME = "OrgUnits";
            public static class Fields
            {
                public const string ID = "Id";
                public const string NAME = "Name";
                public const string DESCRIPTION = "Description";
                /// <summary>
                /// 'ParentId' is the same text as ProfilesNodes.Fields.PARENT_ID; only the table
                /// name tells the two apart in SQL.
                /// </summary>
                public const string PARENT_ID = "ParentId";
                public const string CODE = "Code";
                public const string PHONE = "Phone";
                public const string WEB_PAGE = "WebPage";
            }
            public static class Params
            {
                public const string ID = _ParamPrefix + Fields.ID;
                public const string NAME = _ParamPrefix + Fields.NAME;
                public const string DESCRIPTION = _ParamPrefix + Fields.DESCRIPTION;
                public const string PARENT_ID = _ParamPrefix + Fields.PARENT_ID;
                public const string CODE = _ParamPrefix + Fields.CODE;
                public const string PHONE = _ParamPrefix + Fields.PHONE;
                public const string WEB_PAGE = _ParamPrefix + Fields.WEB_PAGE;
            }
        }

        /// <summary>
        /// Names for the PasswordsHistory table. Its PASSWORD text 'Password' equals
        /// Users.Fields.PASSWORD, so a query reading both tables needs TabledFields to keep
        /// 'PasswordsHistory.Password' and 'Users.Password' apart.
        /// </summary>
        public static class PasswordsHistory
        {
            public const string TABLE_NAME = "PasswordsHistory";
            public static class Fields
            {
                public const string ID = "Id";
                public const string USER_ID = "UserId";
                public const string PASSWORD = "Password";
                public const string CREATED_AT = "CreatedAt";
            }
            public static class Params
            {
                public const string ID = _ParamPrefix + Fields.ID;
                public const string USER_ID = _ParamPrefix + Fields.USER_ID;
                public const string PASSWORD = _ParamPrefix + Fields.PASSWORD;
                public const string CREATED_AT = _ParamPrefix + Fields.CREATED_AT;
            }
            public static class TabledFields
            {
                public const string ID = TABLE_NAME + "." + Fields.ID;
                public const string USER_ID = TABLE_NAME + "." + Fields.USER_ID;
                public const string PASSWORD = TABLE_NAME + "." + Fields.PASSWORD;
                public const string CREATED_AT = TABLE_NAME + "." + Fields.CREATED_AT;
            }
        }

        public static class Posts
        {
            public const string TABLE_NAME = "Posts";
            public static class Fields
            {
                public const string ID = "Id";
                public const string ORGUNIT_ID = "OrgUnitId";
                public const string NAME = "Name";
                public const string DESCRIPTION = "Description";
                public const string CODE = "Code";
                public const string IS_MANGERIAL = "IsManagerial";
                public const string CAN_HAVE_DEPUTIES = "CanHaveDeputies";
            }
            public static class Params
            {
                public const string ID = _ParamPrefix + Fields.ID;
                public const string ORGUNIT_ID = _ParamPrefix + Fields.ORGUNIT_ID;
                public const string NAME = _ParamPrefix + Fields.NAME;
                public const string DESCRIPTION = _ParamPrefix + Fields.DESCRIPTION;
                public const string CODE = _ParamPrefix + Fields.CODE;
                public const string IS_MANGERIAL = _ParamPrefix + Fields.IS_MANGERIAL;
                public const string CAN_HAVE_DEPUTIES = _ParamPrefix + Fields.CAN_HAVE_DEPUTIES;
            }
            /// <summary>
            /// Qualified forms such as ORGUNIT_ID, 'Posts.OrgUnitId', and CODE, 'Posts.Code', which
            /// keeps it apart from OrgUnits' and SyncErrors' 'Code' columns.
            /// </summary>
            public static class TabledFields
            {
                public const string ID = TABLE_NAME + "." + Fields.ID;
                public const string ORGUNIT_ID = TABLE_NAME + "." + Fields.ORGUNIT_ID;
                public const string NAME = TABLE_NAME + "." + Fields.NAME;
                public const string DESCRIPTION = TABLE_NAME + "." + Fields.DESCRIPTION;
                public const string CODE = TABLE_NAME + "." + Fields.CODE;
                public const string IS_MANGERIAL = TABLE_NAME + "." + Fields.IS_MANGERIAL;
                public const string CAN_HAVE_DEPUTIES = TABLE_NAME + "." + Fields.CAN_HAVE_DEPUTIES;
            }
        }

        public static class PostsDeputies
        {
            public const string TABLE_NAME = "PostsDeputies";
            public static class Fields
            {
                public const string POST_ID = "PostId";
                public const string DEPUTY_POST_ID = "DeputyPostId";
            }
            public static class Params
            {
                public const string POST_ID = _ParamPrefix + Fields.POST_ID;
                public const string DEPUTY_POST_ID = _ParamPrefix + Fields.DEPUTY_POST_ID;
            }
            /// <summary>
            /// Qualified forms, e.g. DEPUTY_POST_ID is 'PostsDeputies.DeputyPostId' and POST_ID is
            /// 'PostsDeputies.PostId'.
            /// </summary>
            public static class TabledFields
            {
                public const string POST_ID = TABLE_NAME + "." + Fields.POST_ID;
                public const string DEPUTY_POST_ID = TABLE_NAME + "." + Fields.DEPUTY_POST_ID;
            }

        }

        public static class PostsRoles
        {
            public const string TABLE_NAME = "PostsRoles";
            public static class Fields
            {
                public const string POST_ID = "PostId";
                public const string ROLE_ID = "RoleId";
            }
            public static class Params
            {
                public const string POST_ID = _ParamPrefix + Fields.POST_ID;
                public const string ROLE_ID = _ParamPrefix + Fields.ROLE_ID;
            }
            /// <summary>
            /// Qualified forms 'PostsRoles.PostId' and 'PostsRoles.RoleId'.
            /// </summary>
            public static class TabledFields
            {
                public const string POST_ID = TABLE_NAME + "." + Fields.POST_ID;
                public const string ROLE_ID = TABLE_NAME + "." + Fields.ROLE_ID;
            }
        }

        public static class Products
        {
            public const string TABLE_NAME = "Products";
            public static class Fields
            {
                public const string ID = "Id";
                public const string NAME = "Name";
                public const string DESCRIPTION = "Description";
            }
            public static class Params
            {
                public const string ID = _ParamPrefix + Fields.ID;
                public const string NAME = _ParamPrefix + Fields.NAME;
                public const string DESCRIPTION = _ParamPrefix + Fields.DESCRIPTION;
            }
            public static class TabledFields
            {
                public const string ID = TABLE_NAME + "." + Fields.ID;
                public const string NAME = TABLE_NAME + "." + Fields.NAME;
                public const string DESCRIPTION = TABLE_NAME + "." + Fields.DESCRIPTION;
            }
        }

        /// <summary>
        /// Names for the ProductsComponents table. PRODUCT_ID is 'ProductId', the same text as
        /// Profiles.Fields.PRODUCT_ID, so the TabledFields forms 'ProductsComponents.ProductId' and
        /// 'Profiles.ProductId' are needed where both appear.
        /// </summary>
        public static class ProductsComponents
        {
            public const string TABLE_NAME = "ProductsComponents";
            public static class Fields
            {
                public const string ID = "Id";
                public const string PRODUCT_ID = "ProductId";
                public const string TYPE = "Type";
                public const string NAME = "Name";
                public const string CONFIGURATION = "Configuration";
            }
            public static
            class Params
            {
                public const string ID = _ParamPrefix + Fields.ID;
                public const string PRODUCT_ID = _ParamPrefix + Fields.PRODUCT_ID;
                public const string TYPE = _ParamPrefix + Fields.TYPE;
                public const string NAME = _ParamPrefix + Fields.NAME;
                public const string CONFIGURATION = _ParamPrefix + Fields.CONFIGURATION;
            }
            /// <summary>
            /// Qualified forms, e.g. CONFIGURATION is 'ProductsComponents.Configuration'.
            /// </summary>
            public static
            class TabledFields
            {
                public const string ID = TABLE_NAME + "." + Fields.ID;
                public const string PRODUCT_ID = TABLE_NAME + "." + Fields.PRODUCT_ID;
                public const string TYPE = TABLE_NAME + "." + Fields.TYPE;
                public const string NAME = TABLE_NAME + "." + Fields.NAME;
                public const string CONFIGURATION = TABLE_NAME + "." + Fields.CONFIGURATION;
            }
        }

        /// <summary>
        /// Names for the ProductsKits table, with ID and NAME only. Its TabledFields.ID,
        /// 'ProductsKits.Id', is what keeps its Id apart from any other table's Id in a join.
        /// </summary>
        public static class ProductsKits
        {
            public const string TABLE_NAME = "ProductsKits";
            public static class Fields
            {
                public const string ID = "Id";
                public const string NAME = "Name";
            }
            public static
            class Params
            {
                public const string ID = _ParamPrefix + Fields.ID;
                public const string NAME = _ParamPrefix + Fields.NAME;
            }
            public static
            class TabledFields
            {
                public const string ID = TABLE_NAME + "." + Fields.ID;
                public const string NAME = TABLE_NAME + "." + Fields.NAME;
            }
        }

        public static class ProductsKitsComponents
        {
            public const string TABLE_NAME = "ProductsKitsComponents";
            public static class Fields
            {
                public const string KIT_ID = "KitId";
                public const string COMPONENT_ID = "ComponentId";
            }
            public static
            class Params
            {
                public const string KIT_ID = _ParamPrefix + Fields.KIT_ID;
                public const string COMPONENT_ID = _ParamPrefix + Fields.COMPONENT_ID;
            }
            /// <summary>
            /// Qualified forms, e.g. KIT_ID is 'ProductsKitsComponents.KitId'.
            /// </summary>
            public static
            class TabledFields
            {
                public const string KIT_ID = TABLE_NAME + "." + Fields.KIT_ID;
                public const string COMPONENT_ID = TABLE_NAME + "." + Fields.COMPONENT_ID;
            }
        }

        public static class Profiles
        {
            public const string TABLE_NAME = "Profiles";
            public static class Fields
            {
                public const string ID = "Id";
                public const string PRODUCT_ID = "ProductId";
                public const string USER_ID = "UserId";
            }
            public static
            class Params
            {
                public const string ID = _ParamPrefix + Fields.ID;
                public const string PRODUCT_ID = _ParamPrefix + Fields.PRODUCT_ID;
                public const string USER_ID = _ParamPrefix + Fields.USER_ID;
            }
            /// <summary>
            /// Qualified forms, e.g. USER_ID is 'Profiles.UserId' and PRODUCT_ID is
            /// 'Profiles.ProductId'.
            /// </summary>
            public static
            class TabledFields
            {
                public const string ID = TABLE_NAME + "." + Fields.ID;
                public const string PRODUCT_ID = TABLE_NAME + "." + Fields.PRODUCT_ID;
                public const string USER_ID = TABLE_NAME + "." + Fields.USER_ID;
            }
        }

        public static class ProfilesNodes
        {
            public const string TABLE_NAME = "ProfilesNodes";
            public static
            class Fields
            {
                public const string ID = "Id";
                public const string NAME = "Name";
                public const string PARENT_ID = "ParentId";
                public const string PROFILE_ID = "ProfileId";
            }
            public static
            class Params
            {
                public const string ID = _ParamPrefix + Fields.ID;
                public const string NAME = _ParamPrefix + Fields.NAME;
                public const string PARENT_ID = _ParamPrefix + Fields.PARENT_ID;
                public const string PROFILE_ID = _ParamPrefix + Fields.PROFILE_ID;
            }
            public static
            class TabledFields
            {
                public const string ID = TABLE_NAME + "." + Fields.ID;
                public const string NAME = TABLE_NAME + "." + Fields.NAME;
                public const string PARENT_ID = TABLE_NAME + "." + Fields.PARENT_ID;
                public const string PROFILE_ID = TABLE_NAME + "." + Fields.PROFILE_ID;
            }
        }

        public static class ProfilesParameters
        {
            public const string TABLE_NAME = "ProfilesParameters";
            public static
            class Fields
            {
                public const string ID = "Id";
                public const string NAME = "Name";
                public const string NODE_ID = "NodeId";
                public const string VALUE_TYPE = "ValueType";
                public const string VALUE = "Value";
            }
            public static
            class Params
            {
                public const string ID = _ParamPrefix + Fields.ID;
                public const string NAME = _ParamPrefix + Fields.NAME;
                public const string NODE_ID = _ParamPrefix + Fields.NODE_ID;
                public const string VALUE_TYPE = _ParamPrefix + Fields.VALUE_TYPE;
                public const string VALUE = _ParamPrefix + Fields.VALUE;
            }
            /// <summary>
            /// Qualified forms, e.g. NODE_ID is 'ProfilesParameters.NodeId' and VALUE is
            /// 'ProfilesParameters.Value'.
            /// </summary>
            public static
            class TabledFields
            {
                public const string ID = TABLE_NAME + "." + Fields.ID;
                public const string NAME = TABLE_NAME + "." + Fields.NAME;
                public const string NODE_ID = TABLE_NAME + "." + Fields.NODE_ID;
                public const string VALUE_TYPE = TABLE_NAME + "." + Fields.VALUE_TYPE;
                public const string VALUE = TABLE_NAME + "." + Fields.VALUE;
            }
        }

        /// <summary>
        /// Names for the Roles table with ID, NAME and DESCRIPTION, the same column texts as
        /// Products.
        /// </summary>
        public static class Roles
        {
            public const string TABLE_NAME = "Roles";
            public static
            class Fields
            {
                public const string ID = "Id";
                public const string NAME = "Name";
                public const string DESCRIPTION = "Description";
            }
            public static
            class Params
            {
                public const string ID = _ParamPrefix + Fields.ID;
                public const string NAME = _ParamPrefix + Fields.NAME;
                public const string DESCRIPTION = _ParamPrefix + Fields.DESCRIPTION;
            }
            /// <summary>
            /// Qualified forms 'Roles.Id', 'Roles.Name' and 'Roles.Description'.
            /// </summary>
            public static
            class TabledFields
            {
                public const string ID = TABLE_NAME + "." + Fields.ID;
                public const string NAME = TABLE_NAME + "." + Fields.NAME;
                public const string DESCRIPTION = TABLE_NAME + "." + Fields.DESCRIPTION;
            }
        }

        public static class Sessions
        {
            public const string TABLE_NAME = "Sessions";
            public static
            class Fields
            {
                public const string ID = "Id";
                public const string USER_ID = "UserId";
                public const string PRODUCTS_KIT_ID = "ProductsKitId";
            }
            public static
            class Params
            {
                public const string ID = _ParamPrefix + Fields.ID;
                public const string USER_ID = _ParamPrefix + Fields.USER_ID;
                public const string PRODUCTS_KIT_ID = _ParamPrefix + Fields.PRODUCTS_KIT_ID;
            }
            public static
            class TabledFields
            {
                public const string ID = TABLE_NAME + "." + Fields.ID;
                public const string USER_ID = TABLE_NAME + "." + Fields.USER_ID;
                public const string PRODUCTS_KIT_ID = TABLE_NAME + "." + Fields.PRODUCTS_KIT_ID;
            }
        }

        /// <summary>
        /// Names for the SyncErrors table, with six columns from ID to DATA.
        /// </summary>
        public static class SyncErrors
        {
            public const string TABLE_NAME = "SyncErrors";
            public static
            class Fields
            {
                public const string ID = "Id";
                public const string TIMESTAMP = "Timestamp";
                public const string CODE = "Code";
                public const string DESCRIPTION = "Description";
                public const string QUEUE = "Queue";
                public const string DATA = "Data";
            }
            public static
            class Params
            {
                public const string ID = _ParamPrefix + Fields.ID;
                public const string TIMESTAMP = _ParamPrefix + Fields.TIMESTAMP;
                public const string CODE = _ParamPrefix + Fields.CODE;
                public const string DESCRIPTION = _ParamPrefix + Fields.DESCRIPTION;
                public const string QUEUE = _ParamPrefix + Fields.QUEUE;
                public const string DATA = _ParamPrefix + Fields.DATA;
            }
            public static
            class TabledFields
            {
                public const string ID = TABLE_NAME + "." + Fields.ID;
                public const string TIMESTAMP = TABLE_NAME + "." + Fields.TIMESTAMP;
                public const string CODE = TABLE_NAME + "." + Fields.CODE;
                public const string DESCRIPTION = TABLE_NAME + "." + Fields.DESCRIPTION;
                public const string QUEUE = TABLE_NAME + "." + Fields.QUEUE;
                public const string DATA = TABLE_NAME + "." + Fields.DATA;
            }
        }

        /// <summary>
        /// Names for the Users table, the largest group here with eighteen columns. Every entry in
        /// Fields has a Params entry and a TabledFields entry under the same constant name.
        /// </summary>
        public static class Users
        {
            public const string TABLE_NAME = "Users";
            public static
            class Fields
            {
                public const string ID = "Id";
                public const string LOGIN = "Login";
                public const string PASSWORD = "Password";
                public const string PASSWORD_DATA = "PasswordData";
                public const string FIRST_NAME = "FirstName";
                public const string MIDDLE_NAME = "MiddleName";
                public const string LAST_NAME = "LastName";
                public const string DESCRIPTION = "Description";
                public const string EMAIL = "Email";
                public const string PHONE = "Phone";
                public const string PHOTO = "Photo";
                public const string STATUS = "Status";
                public const string FLAC = "Flac";
                public const string MFA = "Mfa";
                public const string MFA_DATA = "MfaData";
                public const string IS_EXTRENAL = "IsExternal";
                public const string LLDT = "Lldt";
                public const string PCDT = "Pcdt";
            }
            /// <summary>
            /// A column added to this table needs an entry in Fields, Params and TabledFields
            /// alike, under the same constant name, to keep the three groups in step.
            /// </summary>
            public static
            class Params
            {
                public const string ID = _ParamPrefix + Fields.ID;
                public const string LOGIN = _ParamPrefix + Fields.LOGIN;
                public const string PASSWORD = _ParamPrefix + Fields.PASSWORD;
                public const string PASSWORD_DATA = _ParamPrefix + Fields.PASSWORD_DATA;
                public const string FIRST_NAME = _ParamPrefix + Fields.FIRST_NAME;
                public const string MIDDLE_NAME = _ParamPrefix + Fields.MIDDLE_NAME;
                public const string LAST_NAME = _ParamPrefix + Fields.LAST_NAME;
                public const string DESCRIPTION = _ParamPrefix + Fields.DESCRIPTION;
                public const string EMAIL = _ParamPrefix + Fields.EMAIL;
                public const string PHONE = _ParamPrefix + Fields.PHONE;
                public const string PHOTO = _ParamPrefix + Fields.PHOTO;
                public const string STATUS = _ParamPrefix + Fields.STATUS;
                public const string FLAC = _ParamPrefix + Fields.FLAC;
                public const string MFA = _ParamPrefix + Fields.MFA;
                public const string MFA_DATA = _ParamPrefix + Fields.MFA_DATA;
                public const string IS_EXTRENAL = _ParamPrefix + Fields.IS_EXTRENAL;
                public const string LLDT = _ParamPrefix + Fields.LLDT;
                public const string PCDT = _ParamPrefix + Fields.PCDT;
            }
            /// <summary>
            /// Qualified forms, e.g. LOGIN is 'Users.Login' and PHONE is 'Users.Phone', which keeps
            /// it apart from the OrgUnits 'Phone' column.
            /// </summary>
            public static
            class TabledFields
            {
                public const string ID = TABLE_NAME + "." + Fields.ID;
                public const string LOGIN = TABLE_NAME + "." + Fields.LOGIN;
                public const string PASSWORD = TABLE_NAME + "." + Fields.PASSWORD;
                public const string PASSWORD_DATA = TABLE_NAME + "." + Fields.PASSWORD_DATA;
                public const string FIRST_NAME = TABLE_NAME + "." + Fields.FIRST_NAME;
                public const string MIDDLE_NAME = TABLE_NAME + "." + Fields.MIDDLE_NAME;
                public const string LAST_NAME = TABLE_NAME + "." + Fields.LAST_NAME;
                public const string DESCRIPTION = TABLE_NAME + "." + Fields.DESCRIPTION;
                public const string EMAIL = TABLE_NAME + "." + Fields.EMAIL;
                public const string PHONE = TABLE_NAME + "." + Fields.PHONE;
                public const string PHOTO = TABLE_NAME + "." + Fields.PHOTO;
                public const string STATUS = TABLE_NAME + "." + Fields.STATUS;
                public const string FLAC = TABLE_NAME + "." + Fields.FLAC;
                public const string MFA = TABLE_NAME + "." + Fields.MFA;
                public const string MFA_DATA = TABLE_NAME + "." + Fields.MFA_DATA;
                public const string IS_EXTRENAL = TABLE_NAME + "." + Fields.IS_EXTRENAL;
                public const string LLDT = TABLE_NAME + "." + Fields.LLDT;
                public const string PCDT = TABLE_NAME + "." + Fields.PCDT;
            }
        }

        public static class UsersPosts
        {
            public const string TABLE_NAME = "UsersPosts";
            public static
            class Fields
            {
                public const string POST_ID = "PostId";
                public const string USER_ID = "UserId";
                public const string IS_PRIMARY = "IsPrimary";
            }
            public static
            class Params
            {
                public const string POST_ID = _ParamPrefix + Fields.POST_ID;
                public const string USER_ID = _ParamPrefix + Fields.USER_ID;
                public const string IS_PRIMARY = _ParamPrefix + Fields.IS_PRIMARY;
            }
            public static
            class TabledFields
            {
                public const string POST_ID = TABLE_NAME + "." + Fields.POST_ID;
                public const string USER_ID = TABLE_NAME + "." + Fields.USER_ID;
                public const string IS_PRIMARY = TABLE_NAME + "." + Fields.IS_PRIMARY;
            }
        }

        public static class UsersRoles
        {
            public const string TABLE_NAME = "UsersRoles";
            public static
            class Fields
            {
                public const string USER_ID = "UserId";
                public const string ROLE_ID = "RoleId";
            }
            public static
            class Params
            {
                public const string USER_ID = _ParamPrefix + Fields.USER_ID;
                public const string ROLE_ID = _ParamPrefix + Fields.ROLE_ID;
            }
            /// <summary>
            /// Qualified forms 'UsersRoles.UserId' and 'UsersRoles.RoleId'.
            /// </summary>
            public static
            class TabledFields
            {
                public const string USER_ID = TABLE_NAME + "." + Fields.USER_ID;
                public const string ROLE_ID = TABLE_NAME + "." + Fields.ROLE_ID;
            }
        }
    }
}
