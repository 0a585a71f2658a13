// Stand-in for the storage client's actions (PSI.PsiAction and its error types). The real actions
// ask the storage service to change the storage system; the stand-in ones change the rows of the
// stand-in's DataSet.
//
// How a stand-in action works (also for the actions in VolumeActions.cs):
// - Derive from PsiAction, give the action's name to the base constructor, add a static Create()
//   and the properties the callers set.
// - Override CheckRequest(PsiSystemDataModel model): return null when the request can be done, or
//   the reason why not. Validate() and ExecuteSynchronously() call it.
// - Override Apply(PsiSystemDataModel model): change the rows. It runs with the model locked.
//   Reach the rows through the model:
//     model.Rows<T>(), model.DiskCollection, model.GetDisksForArray(array), ... (the actions' model,
//     PsiClient.ActionModel, hands out views of the current rows; setting a property writes the
//     column, an unchanged value writes nothing);
//     Live(model, data) gives the model's own row view for an object the caller handed in (which
//     holds its values from when it was made, or is a new object), or null;
//     AddRow<T>(model) adds a new row to T's table;
//     model.DataSet is the DataSet itself (tables named like the row types without "Data").
//   Return false, through Fail(...), when the change cannot be made.
// - ExecuteSynchronously() does the common part: clears ErrorList and systemState, checks the
//   request, holds PsiClient.Instance.IsDriverBusy true while Apply runs (raising
//   PropertyChanged("IsDriverBusy") when it changes), records a failure as an MwError in ErrorList,
//   a PsiError in systemState["Errors"] and a row in the Error table, and then raises
//   PsiClient.Instance PropertyChanged("UpdateSystemData"), so SystemDataViewModel fetches the
//   changes with GetChanges(). Execute() runs the same on a worker thread.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using PSIClient;
using StorageCommon;

namespace PSI
{
    public abstract class PsiAction
    {
        /// <summary>HRESULT of a request the storage system refuses (E_INVALIDARG).</summary>
        protected const uint InvalidRequest = 0x80070057;

        /// <summary>HRESULT of a failure inside the storage system (E_FAIL).</summary>
        protected const uint Failure = 0x80004005;

        /// <summary>MwError.ErrorType of a Windows error code.</summary>
        protected const int WindowsError = 1;

        protected PsiAction(string action)
        {
            Action = action;
            ErrorList = new List<MwError>();
            systemState = new Hashtable();
        }

        public string Action { get; }

        /// <summary>The errors of the last run.</summary>
        public List<MwError> ErrorList { get; }

        /// <summary>What the last run reported; "Errors" holds a List&lt;PsiError&gt; after a failure.</summary>
        public Hashtable systemState { get; }

        public bool Validate(out PsiActionValidationException validationException)
        {
            string problem;
            PsiSystemDataModel model = PsiClient.Instance.ActionModel;
            lock (model.DataSet)
            {
                problem = CheckRequest(model);
            }
            validationException = problem == null ? null : new PsiActionValidationException(Action + ": " + problem);
            return problem == null;
        }

        /// <summary>Starts the action on a worker thread; the outcome arrives as a model update.</summary>
        public bool Execute()
        {
            return ThreadPool.QueueUserWorkItem(state => ExecuteSynchronously());
        }

        public bool ExecuteSynchronously()
        {
            PsiClient client = PsiClient.Instance;
            PsiSystemDataModel model = client.ActionModel;
            bool done;
            client.ActionStarted();
            try
            {
                lock (model.DataSet)
                {
                    ErrorList.Clear();
                    systemState.Clear();
                    string problem = CheckRequest(model);
                    if (problem != null)
                    {
                        done = Fail(model, InvalidRequest, problem);
                    }
                    else
                    {
                        try
                        {
                            done = Apply(model);
                        }
                        catch (Exception e)
                        {
                            done = Fail(model, Failure, e.Message);
                        }
                    }
                }
            }
            finally
            {
                client.ActionFinished();
            }
            client.RaiseSystemDataUpdate();
            return done;
        }

        /// <summary>Null when the request can be done, else the reason.</summary>
        protected abstract string CheckRequest(PsiSystemDataModel model);

        /// <summary>Changes the rows; runs with the model locked.</summary>
        protected abstract bool Apply(PsiSystemDataModel model);

        /// <summary>Records a failure and returns false.</summary>
        protected bool Fail(PsiSystemDataModel model, uint errorCode, string message)
        {
            ErrorList.Add(new MwError(WindowsError, errorCode, message));
            if (!(systemState["Errors"] is List<PsiError> errors))
            {
                errors = new List<PsiError>();
                systemState["Errors"] = errors;
            }
            errors.Add(new PsiError(message));

            ErrorData error = AddRow<ErrorData>(model);
            error.Error = message;
            error.ErrorCode = errorCode;
            error.ActionError = Action;
            error.ErrorMessage = message;
            error.DebugInfo = GetType().Name;
            error.IsBusyError = false;
            return false;
        }

        /// <summary>The model's own view of the row an object stands for (found by its key), or null.</summary>
        protected static T Live<T>(PsiSystemDataModel model, T data) where T : PsiTableData
        {
            if (data == null)
            {
                return null;
            }
            DataRow row = data.Row;
            if (row != null && row.Table.DataSet == model.DataSet && row.RowState != DataRowState.Deleted && row.RowState != DataRowState.Detached)
            {
                return model.Of<T>(row);
            }
            string key = PsiTableData.ToText(data.KeyValue);
            return key == null ? null : model.Rows<T>().FirstOrDefault(r => PsiTableData.ToText(r.KeyValue) == key);
        }

        /// <summary>Adds an empty row to the table of T.</summary>
        protected static T AddRow<T>(PsiSystemDataModel model) where T : PsiTableData
        {
            DataTable table = model.DataSet.Tables[PsiTableData.TableNameOf(typeof(T))];
            DataRow row = table.NewRow();
            table.Rows.Add(row);
            return model.Of<T>(row);
        }

        /// <summary>
        /// The next id that no controller, phy, end device, array or volume has: the view models tell
        /// these items apart by their ids.
        /// </summary>
        protected static uint NextId(PsiSystemDataModel model)
        {
            return model.ControllerCollection.Select(c => c.ControllerID)
                .Concat(model.PhyCollection.Select(p => p.Phy))
                .Concat(model.EndDeviceCollection.Select(e => e.DeviceID))
                .Concat(model.ArrayCollection.Select(a => a.ArrayID))
                .Concat(model.VolumeCollection.Select(v => v.VolumeID))
                .DefaultIfEmpty(0u).Max() + 1;
        }
    }

    public class PsiActionValidationException : Exception
    {
        public PsiActionValidationException(string message) : base(message)
        {
        }
    }

    /// <summary>An error of the storage service as an action's systemState reports it.</summary>
    public class PsiError
    {
        public PsiError(string error)
        {
            Error = error;
        }

        public string Error { get; }

        public override string ToString() => Error;
    }

    /// <summary>An error of the storage middleware: type (0 none, 1 Windows, 2 driver, 4 ISDI), code and text.</summary>
    public class MwError : AbstractStorageError
    {
        public MwError(int errorType, uint errorCode, string errorMessage)
        {
            ErrorType = errorType;
            ErrorCode = errorCode;
            ErrorMessage = errorMessage;
        }

        public int ErrorType { get; }

        public uint ErrorCode { get; }

        public string ErrorMessage { get; }

        public override string Id => "MW_" + ErrorType + "_" + ErrorCode.ToString("X8");

        public override StorErrorType Category => ErrorType == 2 ? StorErrorType.Driver : StorErrorType.Middleware;

        public override int HResult => unchecked((int)ErrorCode);

        public override string Message => ErrorMessage;
    }

    /// <summary>How a change-set row changes a collection.</summary>
    public enum CollectionUpdateType { Add, Remove, Update }

    /// <summary>How a RAID 5 volume closes its write hole.</summary>
    public enum RaidWriteHoleDomain { Off, Journaling, Auto }
}
