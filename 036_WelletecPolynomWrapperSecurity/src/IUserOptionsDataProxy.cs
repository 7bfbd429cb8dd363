namespace Welletec.Polynom.Wrapper.Security
{
    using Welletec.Polynom.Engine.Runtimemodel.Classes;
    using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
    using System;

    /// <summary>
    /// Represents a proxy to a runtime interface $ISP_UserOptions.
    /// </summary>
    public static class IUserOptionsDataProxy
    {
        /// <summary>
        /// Provides access to a runtime interface $ISP_UserOptions.
        /// </summary>
        public static IRunTimeInterface RunTimeInterface()
        {
            return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("51944c60-581a-c853-d16d-2d104833bc4a"));
        }

        /// <summary>
        /// Gets attribute $Attribute_ViewApplicableOnly, IUserOptions.ViewApplicableOnly.
        /// </summary>
        public static IRunTimeAttribute AttributeViewApplicableOnly { get { return (IRunTimeAttribute)RunTimeInterface().AllMembers[0]; } }

        /// <summary>
        /// Gets attribute $Attribute_ObjectsAutoSave, IUserOptions.ObjectsAutoSave.
        /// </summary>
        public static IRunTimeAttribute AttributeObjectsAutoSave { get { return (IRunTimeAttribute)RunTimeInterface().AllMembers[1]; } }

        /// <summary>
        /// Gets attribute $Attribute_FastSearchStartSymbolsCount, IUserOptions.FastSearchStartSymbolsCount.
        /// </summary>
        public static IRunTimeAttribute AttributeFastSearchStartSymbolsCount { get { return (IRunTimeAttribute)RunTimeInterface().AllMembers[2]; } }

        /// <summary>
        /// Gets attribute $Attribute_OpenAllPartSizes, IUserOptions.OpenAllPartSizes.
        /// </summary>
        public static IRunTimeAttribute AttributeOpenAllPartSizes { get { return (IRunTimeAttribute)RunTimeInterface().AllMembers[3]; } }

        /// <summary>
        /// Gets attribute $Attribute_ClientColorTheme, IUserOptions.ClientColorTheme.
        /// </summary>
        public static IRunTimeAttribute AttributeClientColorTheme { get { return (IRunTimeAttribute)RunTimeInterface().AllMembers[4]; } }

        /// <summary>
        /// Gets attribute $Attribute_ClientColorHighlight, IUserOptions.ClientColorHighlight.
        /// </summary>
        public static IRunTimeAttribute AttributeClientColorHighlight { get { return (IRunTimeAttribute)RunTimeInterface().AllMembers[5]; } }

        /// <summary>
        /// Gets attribute $Attribute_DefaultGroupDisplayMode, IUserOptions.DefaultGroupDisplayMode.
        /// </summary>
        public static IRunTimeAttribute AttributeDefaultGroupDisplayMode { get { return (IRunTimeAttribute)RunTimeInterface().AllMembers[6]; } }

        /// <summary>
        /// Gets attribute $Attribute_ISP_AutoConjuration, IUserOptions.ISP_AutoConjuration.
        /// </summary>
        public static IRunTimeAttribute AttributeIspAutoConjuration { get { return (IRunTimeAttribute)RunTimeInterface().AllMembers[7]; } }

        /// <summary>
        /// Gets attribute $Attribute_ISP_AutoDimensionByGeometry, IUserOptions.ISP_AutoDimensionByGeometry.
        /// </summary>
        public static IRunTimeAttribute AttributeIspAutoDimensionByGeometry { get { return (IRunTimeAttribute)RunTimeInterface().AllMembers[8]; } }

        /// <summary>
        /// Gets attribute $Attribute_ISP_ChangeMaterialMsg, IUserOptions.ISP_ChangeMaterialMsg.
        /// </summary>
        public static IRunTimeAttribute AttributeIspChangeMaterialMsg { get { return (IRunTimeAttribute)RunTimeInterface().AllMembers[9]; } }

        /// <summary>
        /// Gets attribute $Attribute_ISP_RestoreSelect, IUserOptions.ISP_RestoreSelect.
        /// </summary>
        public static IRunTimeAttribute AttributeIspRestoreSelect { get { return (IRunTimeAttribute)RunTimeInterface().AllMembers[10]; } }

        /// <summary>
        /// Gets attribute $Attribute_ISP_PosLeader3D, IUserOptions.ISP_PosLeader3D.
        /// </summary>
        public static IRunTimeAttribute AttributeIspPosLeader3D { get { return (IRunTimeAttribute)RunTimeInterface().AllMembers[11]; } }

        /// <summary>
        /// Gets attribute $Attribute_ISP_CreateSpcObject, IUserOptions.ISP_CreateSpcObject.
        /// </summary>
        public static IRunTimeAttribute AttributeIspCreateSpcObject { get { return (IRunTimeAttribute)RunTimeInterface().AllMembers[12]; } }

        /// <summary>
        /// Gets attribute $Attribute_ISP_EditSpcObject, IUserOptions.ISP_EditSpcObject.
        /// </summary>
        public static IRunTimeAttribute AttributeIspEditSpcObject { get { return (IRunTimeAttribute)RunTimeInterface().AllMembers[13]; } }

        /// <summary>
        /// Gets attribute $Attribute_ISP_OpenAutoSize, IUserOptions.ISP_OpenAutoSize.
        /// </summary>
        public static IRunTimeAttribute AttributeIspOpenAutoSize { get { return (IRunTimeAttribute)RunTimeInterface().AllMembers[14]; } }

        /// <summary>
        /// Gets attribute $Attribute_ISP_SpcRefresh, IUserOptions.ISP_SpcRefresh.
        /// </summary>
        public static IRunTimeAttribute AttributeIspSpcRefresh { get { return (IRunTimeAttribute)RunTimeInterface().AllMembers[15]; } }

        /// <summary>
        /// Gets attribute $Attribute_ISP_StartUpLocation, IUserOptions.ISP_StartUpLocation.
        /// </summary>
        public static IRunTimeAttribute AttributeIspStartUpLocation { get { return (IRunTimeAttribute)RunTimeInterface().AllMembers[16]; } }

        /// <summary>
        /// Gets attribute $Attribute_IM_StartUpLocation, IUserOptions.IM_StartUpLocation.
        /// </summary>
        public static IRunTimeAttribute AttributeImStartUpLocation { get { return (IRunTimeAttribute)RunTimeInterface().AllMembers[17]; } }

        /// <summary>
        /// Gets attribute $Attribute_IM_SelectionMethod, IUserOptions.IM_SelectionMethod.
        /// </summary>
        public static IRunTimeAttribute AttributeImSelectionMethod { get { return (IRunTimeAttribute)RunTimeInterface().AllMembers[18]; } }

        /// <summary>
        /// Gets attribute $Attribute_IM_LastSelectedMaxCount, IUserOptions.IM_LastSelectedMaxCount.
        /// </summary>
        public static IRunTimeAttribute AttributeImLastSelectedMaxCount { get { return (IRunTimeAttribute)RunTimeInterface().AllMembers[19]; } }

        /// <summary>
        /// Gets attribute $Attribute_IM_DensityCheck, IUserOptions.IM_DensityCheck.
        /// </summary>
        public static IRunTimeAttribute AttributeImDensityCheck { get { return (IRunTimeAttribute)RunTimeInterface().AllMembers[20]; } }

        /// <summary>
        /// Gets attribute $Attribute_IM_HatchCheck, IUserOptions.IM_HatchCheck.
        /// </summary>
        public static IRunTimeAttribute AttributeImHatchCheck { get { return (IRunTimeAttribute)RunTimeInterface().AllMembers[21]; } }

        /// <summary>
        /// Gets attribute $Attribute_IM_LockStampEditing, IUserOptions.IM_LockStampEditing.
        /// </summary>
        public static IRunTimeAttribute AttributeImLockStampEditing { get { return (IRunTimeAttribute)RunTimeInterface().AllMembers[22]; } }

        /// <summary>
        /// Gets attribute $Attribute_IM_ApplyColor, IUserOptions.IM_ApplyColor.
        /// </summary>
        public static IRunTimeAttribute AttributeImApplyColor { get { return (IRunTimeAttribute)RunTimeInterface().AllMembers[23]; } }

        /// <summary>
        /// Gets attribute $Attribute_IM_ShowMainWindow, IUserOptions.IM_ShowMainWindow.
        /// </summary>
        public static IRunTimeAttribute AttributeImShowMainWindow { get { return (IRunTimeAttribute)RunTimeInterface().AllMembers[24]; } }

        /// <summary>
        /// Gets attribute $Attribute_ViewGroupsWithElementsOnly, IUserOptions.ViewGroupsWithElementsOnly.
        /// </summary>
        public static IRunTimeAttribute AttributeViewGroupsWithElementsOnly { get { return (IRunTimeAttribute)RunTimeInterface().AllMembers[25]; } }

        /// <summary>
        /// Gets role $Role_User, IUserOptions.User.
        /// </summary>
        public static IRunTimeRole RoleUser { get { return (IRunTimeRole)RunTimeInterface().AllMembers[26]; } }

        /// <summary>
        /// Gets role $Role_AdditionalUserOptions, IUserOptions.AdditionalUserOptions.
        /// </summary>
        public static IRunTimeRole RoleAdditionalUserOptions { get { return (IRunTimeRole)RunTimeInterface().AllMembers[27]; } }

        /// <summary>
        /// Gets role $Role_Recent, IUserOptions.Recent.
        /// </summary>
        public static IRunTimeRole RoleRecent { get { return (IRunTimeRole)RunTimeInterface().AllMembers[28]; } }

        /// <summary>
        /// Gets role $Role_UserRecent, IUserOptions.UserRecent.
        /// </summary>
        public static IRunTimeRole RoleUserRecent { get { return (IRunTimeRole)RunTimeInterface().AllMembers[29]; } }

        /// <summary>
        /// Gets role $Role_FavoritesCatalog, IUserOptions.FavoritesCatalog.
        /// </summary>
        public static IRunTimeRole RoleFavoritesCatalog { get { return (IRunTimeRole)RunTimeInterface().AllMembers[30]; } }

        /// <summary>
        /// Gets role $Role_StoredConditions, IUserOptions.StoredConditions.
        /// </summary>
        public static IRunTimeRole RoleStoredConditions { get { return (IRunTimeRole)RunTimeInterface().AllMembers[31]; } }
    }
}
