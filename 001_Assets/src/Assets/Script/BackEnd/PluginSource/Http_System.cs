/*
 * Carries the data of a backend request in RequestArgument and turns finished asynchronous
 * delegate calls into callbacks. Each FinishChecker handler receives the IAsyncResult of a
 * delegate that was started asynchronously. It recovers that delegate from the result, calls its
 * EndInvoke to get the BackendReturnObject, and passes that object to the isCompleted callback.
 * EndInvoke waits if the call has not yet finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

namespace BackEnd
{
    public class RequestArgument
    {
        public byte[] Bytes { get; set; }

        public string Signature { get; set; }

        public string InDate { get; set; }

        public string ClientAppId { get; set; }

        public SortedList List { get; set; }

        public string RequestUrl { get; set; }

        public string OsVersion { get; set; }

        public string DeviceModel { get; set; }
    }

    public class FinishChecker : BackendReturnObject
    {
        /// <summary>
        /// Callback that receives the finished request's result object.
        /// </summary>
        public delegate void isCompleted(BackendReturnObject rtnObject);
        protected delegate BackendReturnObject ResultDelegate(RequestArgument args, string accessToken);
        protected delegate BackendReturnObject ResultDelegate2(RequestArgument args);
        protected delegate BackendReturnObject ResultDelegate3(string email, string pw);
        protected delegate BackendReturnObject OFO(RequestArgument args, string accessToken);
        protected delegate BackendReturnObject OFO2(RequestArgument args);
        protected delegate BackendReturnObject LOF(string accessToken, string refreshToken);

        protected void login(IAsyncResult ar, isCompleted isComplete)
        {
            // The cast succeeds only when the call was started through a ResultDelegate3; any
            // other delegate type throws InvalidCastException here.
            var del = (ResultDelegate3)((System.Runtime.Remoting.Messaging.AsyncResult)ar).AsyncDelegate;

            isComplete(del.EndInvoke(ar));
        }

        protected void resultCheck(IAsyncResult ar, isCompleted isComplete)
        {
            var del = ((System.Runtime.Remoting.Messaging.AsyncResult)ar).AsyncDelegate;

            // Reflection finds EndInvoke on whatever delegate type started the call, so one
            // handler serves every delegate signature above whose result is a BackendReturnObject.
            isComplete((BackendReturnObject)del.GetType().GetMethod("EndInvoke").Invoke(del, new object[] { ar }));
        }

        protected void resultCheck2(IAsyncResult ar, isCompleted isComplete)
        {
            var del = ((System.Runtime.Remoting.Messaging.AsyncResult)ar).AsyncDelegate;

            isComplete((BackendReturnObject)del.GetType().GetMethod("EndInvoke").Invoke(del, new object[] { ar }));
        }
    }
}
