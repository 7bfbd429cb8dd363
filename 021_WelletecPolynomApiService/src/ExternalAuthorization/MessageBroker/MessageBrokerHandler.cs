/*
 * Handles one message-broker body and reports the outcome as a ResultMessage. GetResult
 * deserializes the JSON and checks the message's previous timestamp against the stored
 * LastTimestamp, except for SynchronizeAll, then builds the action class that matches the type.
 * The action runs inside one transaction. A second transaction, run from a finally block even when
 * the first failed, stores the new timestamp and the sync state. Any exception that escapes is
 * logged and swallowed, so a result is always returned.
 */
using System.Text.Json;
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.DataModels.Synchronization;
using Welletec.Polynom.Api.Service.Resources;
using Welletec.Polynom.Api.Service.ExternalAuthorization.MessageBroker.Actions;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using Welletec.Polynom.Tools.Log;

namespace Welletec.Polynom.Api.Service.ExternalAuthorization.MessageBroker;

/// <summary>
/// The three dependencies are shared by every call: the security registry is passed to each action,
/// the external registry holds the timestamp and sync state, and the object space supplies the
/// transactions.
/// </summary>
internal sealed class MessageBrokerHandler(
    ISecurityModelRegistry securityModelRegistry,
    IExternalAuthorizationModelRegistry externalAuthorizationModelRegistry,
    IObjectSpace objectSpace)
    : IMessageBrokerHandler
{
    public IResultMessage GetResult(string body)
    {
        var handleResult = new ResultMessage();
        try
        {
            // Malformed JSON throws here and lands in the outer catch, which logs it and returns
            // the result as it stands.
            var messageDto = JsonSerializer.Deserialize<MessageDto>(body);
            var actionType = messageDto.Type;
            var data = messageDto.Data;

            var syncProcessState = true;
            var authorizationIntegration = externalAuthorizationModelRegistry.ExternalAuthorization;
            // A mismatch does not stop processing, and the action still runs. Example: the stored
            // timestamp is T2 and the message's PrevTimestamp is T1, so code 5 and an error text
            // are recorded, syncProcessState turns false, and the finally block later writes
            // SyncProcessState false.
            if (actionType != ActionType.SynchronizeAll && !Equals(authorizationIntegration.LastTimestamp,
                    messageDto.PrevTimestamp))
            {
                handleResult.SetErrorCode(5);
                handleResult.AddError(
                    string.Format(InfoStrings.ExternalAuthorizationTimestampValidationError,
                        messageDto.PrevTimestamp?.ToLocalTime(),
                        authorizationIntegration.LastTimestamp.ToLocalTime()));
                syncProcessState = false;
            }

            // A type that matches none of the branches leaves action null, so the first
            // transaction commits without doing anything.
            IExternalAuthorizationAction action = null;
            if (IsUser(actionType))
            {
                action = new UserExternalAuthorizationAction(actionType, securityModelRegistry, data);
            }
            else if (IsRole(actionType))
            {
                action = new RoleExternalAuthorizationAction(actionType, securityModelRegistry, data);
            }
            else if (IsUnit(actionType))
            {
                action = new UnitExternalAuthorizationAction(actionType, securityModelRegistry, data);
            }
            else if (IsPost(actionType))
            {
                action = new PostExternalAuthorizationAction(actionType, securityModelRegistry, data);
            }
            else if (actionType == ActionType.SynchronizeAll)
            {
                action = new SynchronizeAllAction(actionType, securityModelRegistry, data);
            }
            
            try
            {
                if (!TransactionAspect(() =>
                    {
                        if (action != null)
                        {
                            var intActionType = (int)actionType;
                            try
                            {
                                action.Execute();
                                Logger.Current.Info(string.Format(InfoStrings.MessageBrokerHandlerSucessfull, intActionType));
                            }
                            catch (Exception ex)
                            {
                                // Code 6 replaces any earlier code 5. Rethrowing makes
                                // TransactionAspect roll back, and the finally block still runs
                                // before the outer catch logs the exception.
                                syncProcessState = false;
                                var logMessage = string.Format(ErrorStrings.MessageBrokerHandlerError, intActionType, ex.Message);
                                handleResult.SetErrorCode(6);
                                handleResult.AddError(logMessage);
                                throw new Exception(logMessage);
                            }
                        }
                    }))
                    handleResult.AddError(InfoStrings.ExternalAuthorizationTransactionCommitedError);
            }
            finally
            {
                // Runs whether or not the action succeeded, so LastTimestamp advances to the
                // message's Timestamp whenever this commit goes through. SyncProcessState becomes
                // true after any SynchronizeAll action, becomes false after a timestamp mismatch
                // or a failed action, and is otherwise left unchanged.
                if (!TransactionAspect(() =>
                    {
                        try
                        {
                            authorizationIntegration.LastTimestamp = messageDto.Timestamp;
                            if (action is SynchronizeAllAction)
                            {
                                authorizationIntegration.SyncProcessState = true;
                            }
                            else if (!syncProcessState)
                            {
                                authorizationIntegration.SyncProcessState = false;
                            }
                        }
                        catch
                        {
                            // A failed write is logged and reported, but it is swallowed, so this
                            // transaction still commits.
                            Logger.Current.Error(ErrorStrings.ExternalAuthorizationSyncProcessWriteError);
                            handleResult.AddError(ErrorStrings.ExternalAuthorizationSyncProcessWriteError);
                        }
                    }))
                    handleResult.AddError(InfoStrings.ExternalAuthorizationTransactionCommitedError);
            }
        }
        catch (Exception e)
        {
            Logger.Current.Error(e);
        }

        return handleResult;
    }
    
    /// <summary>
    /// Runs the action in a new transaction and commits it. It returns false when no commit
    /// happened because the object space is inactive. Any exception from the action or the commit
    /// rolls the transaction back and is rethrown to the caller.
    /// </summary>
    private bool TransactionAspect(Action action)
    {
        using var transaction = objectSpace.BeginTransaction();
        try
        {
            action();
            if (!CommitTransaction(transaction))
            {
                Logger.Current.Error(ErrorStrings.CommitTransactionError);
                return false;
            };
        }
        catch (Exception)
        {
            RollBackTransaction(transaction);
            throw;
        }

        return true;
    }

    /// <summary>
    /// Commits only while the object space is active and returns false otherwise. A
    /// DisconnectException thrown during the commit is ignored and still counts as success, while
    /// any other exception propagates.
    /// </summary>
    private bool CommitTransaction(IObjectSpaceTransaction transaction)
    {
        if (objectSpace.IsActive)
        {
            try
            {
                transaction?.Commit();
            }
            catch (Exception ex)
            {
                if (ex is not Engine.Concurrency.Exceptions.DisconnectException) throw;
            }

            return true;
        }
        
        return false;
    }
    
     /// <summary>
     /// The rollback is skipped when the object space is no longer active.
     /// </summary>
     private void RollBackTransaction(IObjectSpaceTransaction transaction)
    {
        if (objectSpace.IsActive)
        {
            transaction?.Rollback();
        }
    }

    /// <summary>
    /// The four predicates cover disjoint sets of action types, so the order of the checks in
    /// GetResult does not decide which action is built.
    /// </summary>
    private static bool IsUser(ActionType actionType)
    {
        return actionType is ActionType.AddUser
            or ActionType.UpdateUser
            or ActionType.DeleteUser
            or ActionType.InsertUserWithAction
            or ActionType.UpdateUserWithAction
            or ActionType.DeleteUserWithAction
            or ActionType.CreateAccount;
    }

    private static bool IsRole(ActionType actionType)
    {
        return actionType is ActionType.LinkUserWithRole
            or ActionType.UnlinkUserWithRole
            or ActionType.AddRole
            or ActionType.UpdateRole
            or ActionType.InsertRoleWithAction
            or ActionType.UpdateRoleWithAction
            or ActionType.DeleteRole
            or ActionType.DeleteRoleWithAction;
    }

    private static bool IsUnit(ActionType actionType)
    {
        return actionType is ActionType.AddUnit
            or ActionType.UpdateUnit
            or ActionType.DeleteUnit
            or ActionType.InsertUnitWithAction
            or ActionType.UpdateUnitWithAction
            or ActionType.DeleteUnitWithAction;
    }

    private static bool IsPost(ActionType actionType)
    {
        return actionType is ActionType.UpdateUserPrimaryPost
            or ActionType.AddUnitPost
            or ActionType.UpdateUnitPost
            or ActionType.DeleteUnitPost
            or ActionType.InsertPostWithAction
            or ActionType.UpdatePostWithAction
            or ActionType.DeletePostWithAction
            or ActionType.LinkUserWithPost
            or ActionType.UnlinkUserWithPost
            or ActionType.LinkPostWithRole
            or ActionType.UnlinkPostWithRole;
    }
}
