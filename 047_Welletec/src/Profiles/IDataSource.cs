/*
 * An internal contract for storing profile trees. A node is added under a parent node and is
 * otherwise addressed by its integer id. Each node owns parameters, and each parameter has a value
 * type. Parameter values are read and written apart from the parameter records, with the value
 * type passed on every call.
 */
using System.Collections.Generic;

namespace Welletec.Profiles
{
    internal interface IDataSource
    {
        // ProfileNode methods
        ProfileNode AddNode(string name, ProfileNode parentNode);
        ProfileNode GetNode(int id);
        List<ProfileNode> GetChildNodes(int id);
        void UpdateNode(ProfileNode node);
        void DeleteNode(int id);
        void DeleteChildNodes(int id);
        // ~ProfileNode methods

        // ProfileParameter methods
        ProfileParameter AddParameter(string name, ProfileParameterValueType valueType, ProfileNode node);
        ProfileParameter GetParameter(int id);
        List<ProfileParameter> GetNodeParameters(int nodeId);
        void UpdateParameter(ProfileParameter param);
        void DeleteParameter(int id);
        void DeleteAllParameters(int nodeId);
        object GetParameterValue(int id, ProfileParameterValueType valueType);
        void SetParameterValue(int id, ProfileParameterValueType valueType, object value);
        // ~ProfileParameter methods
    }
}
