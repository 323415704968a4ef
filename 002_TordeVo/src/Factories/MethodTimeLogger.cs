/*
 * Writes one Serilog information event per call, carrying the declaring class name, method name,
 * elapsed time and message as structured properties.
 */
using Serilog;
using System;
using System.Reflection;

namespace TordeVo.Factories;

public static class MethodTimeLogger
{
    public static void Log(MethodBase methodBase, TimeSpan elapsed, string message)
    {
        Serilog.Log.Information("Method {Class}.{Method} took {Duration} to execute with message: {message}", methodBase.DeclaringType.Name, methodBase.Name, elapsed, message);
    }
}
