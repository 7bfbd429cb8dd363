/*
 * An internal storage contract for profiles, nodes and parameters. Profiles are keyed by Guid,
 * while nodes and parameters are keyed by int. Nodes can be read per parent or per profile.
 * Parameter values are read and updated apart from parameter records, with the value type given on
 * each call, in the same way as IDataSource's GetParameterValue and SetParameterValue.
 */
using System;
using System.Collections.Generic;

namespace Welletec.Profiles.Repositories
{
    /// <summary>
    /// Определяет операции для создания, чтения, обновления и удаления профилей из базы данных.
    /// </summary>
    internal interface IRepository
    {
        void CreateProfile(ProfileModel data);
        ProfileModel ReadProfile(Guid id);
        List<ProfileModel> ReadAllProfiles();
        void UpdateProfile(ProfileModel data);
        void DeleteProfile(Guid id);
        void CreateNode(ProfileNodeModel data);
        ProfileNodeModel ReadNode(int id);
        List<ProfileNodeModel> ReadChildNodes(int parentId);
        List<ProfileNodeModel> ReadProfileNodes(Guid profileId);
        void UpdateNode(ProfileNodeModel data);
        void DeleteNode(int id);
        void DeleteChildNodes(int parentId);
        void CreateParameter(ProfileParameterModel data);
        ProfileParameterModel ReadParameter(int id);
        List<ProfileParameterModel> ReadNodeParameters(int nodeId);
        void UpdateParameter(ProfileParameterModel data);
        void DeleteParameter(int id);
        void DeleteAllParameters(int nodeId);
        object ReadParameterValue(int id, ProfileParameterValueType valueType);
        void UpdateParameterValue(int id, ProfileParameterValueType valueType, object value);
    }
}
