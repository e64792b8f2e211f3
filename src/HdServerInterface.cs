/*
 * Sends HTTP requests through one shared client and queues each pending answer with its callback.
 * Update polls the queue and runs the callbacks of finished requests on whatever thread calls
 * Update.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

/// <summary>
/// Sends REST requests over HTTP. Answers arrive in the background and their callbacks run on the
/// game's thread, from Update.
/// </summary>
public static class HdServerInterface
{
    public delegate void RequestCallback(bool success, int statusCode, string result);

    private class Request
    {
        public Task<HttpResponseMessage> response;
        public RequestCallback callback;
    }

    private static readonly HttpClient sClient = new HttpClient();
    private static readonly List<Request> sRequests = new List<Request>();

    public static void SendRestRequest(string method, string url, string body, RequestCallback callback)
    {
        HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method), url);
        if (body != null)
        {
            // A null body sends no content; any other body goes as UTF-8 JSON.
            message.Content = new StringContent(body, Encoding.UTF8, "application/json");
        }

        Request request = new Request();
        request.response = sClient.SendAsync(message);
        request.callback = callback;
        sRequests.Add(request);
    }

    public static void Update(float deltaTime)
    {
        // Polls a copy, so a callback that sends a new request can add to the list without
        // breaking this loop; that request is first checked on the next Update.
        foreach (Request request in sRequests.ToArray())
        {
            if (!request.response.IsCompleted)
            {
                continue;
            }

            // Removed before its callback runs, so each request's callback runs once.
            sRequests.Remove(request);
            if (request.response.IsCompletedSuccessfully)
            {
                HttpResponseMessage response = request.response.Result;
                // Success means a 2xx status, but the status and body always come through; for
                // example, a 404 gives (false, 404, body).
                request.callback(response.IsSuccessStatusCode, (int)response.StatusCode, response.Content.ReadAsStringAsync().Result);
            }
            else
            {
                // A faulted or cancelled send has no response, so the callback gets status 0 and a
                // null result.
                request.callback(false, 0, null);
            }
        }
    }
}
