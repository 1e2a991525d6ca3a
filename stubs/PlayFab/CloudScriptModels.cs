// Stand-in for the PlayFab SDK's CloudScript models (no PlayFab service here). EntityKey lives only here, so the game's bare `new EntityKey()` is not ambiguous.
using System;
using System.Collections.Generic;
using PlayFab.SharedModels;

namespace PlayFab.CloudScriptModels
{
    public class EntityKey : PlayFabBaseModel
    {
        public string Id;
        public string Type;
    }

    public class ExecuteFunctionRequest : PlayFabRequestCommon
    {
        public EntityKey Entity;
        public string FunctionName;
        public object FunctionParameter;
        public bool? GeneratePlayStreamEvent;
    }

    public class FunctionExecutionError : PlayFabBaseModel
    {
        public string Error;
        public string Message;
        public string StackTrace;
    }

    public class ExecuteFunctionResult : PlayFabResultCommon
    {
        public string FunctionName;
        // The function's answer as the SDK hands it over: a PlayFab.Json.JsonObject (ToString gives its JSON).
        public object FunctionResult;
        public FunctionExecutionError Error;
        public int ExecutionTimeMilliseconds;
    }
}
