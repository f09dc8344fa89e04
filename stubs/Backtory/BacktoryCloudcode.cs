// Stand-in for the Backtory backend SDK: cloud code, with the one server function the game calls, "GetTime".
using System;
using System.Text.Json;

namespace Backtory.Core.Public
{
    public static class BacktoryCloudcode
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>"GetTime" answers a T whose "time" is the server's time in milliseconds since 1970 (UTC).</summary>
        public static void RunInBackground<T>(string functionName, object request, Action<IBacktoryResponse<T>> callback)
        {
            BacktoryServer.Answer(callback, () =>
            {
                if (functionName != "GetTime")
                {
                    return BacktoryServer.Error<T>(404, "No cloud code function " + functionName);
                }
                long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                return BacktoryServer.Ok(JsonSerializer.Deserialize<T>("{\"time\":" + now + "}", options));
            });
        }
    }
}
