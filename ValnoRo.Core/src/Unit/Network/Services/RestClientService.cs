/*
 * Sends JSON POST and GET requests through one HttpClient and turns every outcome into a
 * TryHttpResult, so no exception leaves these methods. The shorter overloads of each method fill
 * in null headers, null progress and CancellationToken.None, then forward to the full overload
 * that does the work. POST serializes the request with Json.NET, copies any given headers onto the
 * request, and reads the response stream in chunks while reporting percent done. It then decodes
 * the bytes as UTF-8 and deserializes them into TResponse. GET reads the whole body as a string
 * instead. A non-success status becomes a failure whose text comes from the exception handler
 * service, chosen by status code alone.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Unit.Network.Interfaces;
using ValnoRo.Core.Unit.Network.Models;
using Newtonsoft.Json;

namespace ValnoRo.Core.Unit.Network.Services
{
    /// <summary>
    /// Thin HttpClient wrapper; one client per instance, every request limited to 30 seconds.
    /// </summary>
    internal class RestClientService : IRestClientService
    {
        readonly HttpClient _client;
        readonly IRestExceptionHandlerService _restExceptionHandlerService;
        /// <summary>
        /// Size of each ReadAsync call on the POST response stream, so the byte list grows by at
        /// most this much per loop pass.
        /// </summary>
        readonly int BufferSize = 1024;

        public RestClientService(IRestExceptionHandlerService restExceptionHandlerService)
        {
            _client = new HttpClient();
            // DefaultTimeout is static, so it is already set when this constructor runs, even
            // though it is declared further down.
            _client.Timeout = DefaultTimeout;
            _restExceptionHandlerService = restExceptionHandlerService;
        }

        public HttpClient Client => _client;

        private static TimeSpan DefaultTimeout = TimeSpan.FromSeconds(30);
        private static TimeSpan DefaultFileTimeout = TimeSpan.FromSeconds(30);

        /// <summary>
        /// Passes null headers; the chain then adds null progress and then CancellationToken.None
        /// before the full overload runs.
        /// </summary>
        public virtual Task<TryHttpResult<TResponse>> PostAsync<TRequest, TResponse>(TRequest data, string url)
        {
            return PostAsync<TRequest, TResponse>(data, url, null);
        }

        public virtual Task<TryHttpResult<TResponse>> PostAsync<TRequest, TResponse>(TRequest data, string url, Dictionary<string, string> headers)
        {
            return PostAsync<TRequest, TResponse>(data, url, headers, null);
        }

        public virtual Task<TryHttpResult<TResponse>> PostAsync<TRequest, TResponse>(TRequest data, string url, Dictionary<string, string> headers, IProgress<ProgressCompleted> progress)
        {
            return PostAsync<TRequest, TResponse>(data, url, headers, progress, CancellationToken.None);
        }

        public virtual async Task<TryHttpResult<TResponse>> PostAsync<TRequest, TResponse>(TRequest data, string url,
            Dictionary<string, string> headers, IProgress<ProgressCompleted> progress, CancellationToken token)
        {
            try
            {
                // All failures, including timeouts and cancellation, end in the catch below as an
                // unsuccessful result.
                using (var request = new HttpRequestMessage(HttpMethod.Post, url))
                {
                    // Holds the response body as it streams in, not the request body.
                    var byteData = new List<byte>();
                    var json = JsonConvert.SerializeObject(data);
                    // Stays null when no progress object is given, so the content is built with no
                    // upload callback.
                    Action<double> progressReportAction = null;
                    if (progress != null)
                    {
                        progressReportAction = (progressValue) =>
                        {
                            progress.Report(new ProgressCompleted(progressValue));
                        };
                    }

                    // The content reports upload progress when a callback is given.
                    request.Content = new ProgressStringContent(json, UTF8Encoding.UTF8, "application/json", progressReportAction);

                    if (headers != null)
                    {
                        foreach (var header in headers)
                        {
                            // Headers.Add rejects content headers such as Content-Type on a
                            // request, and that exception ends in the catch as a failed result.
                            request.Headers.Add(header.Key, header.Value);
                        }
                    }

                    // Headers-only completion lets the body be read in chunks so download progress
                    // can be reported.
                    using (var response = await Client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, token).ConfigureAwait(false))
                    {
                        // Without a Content-Length the total is unknown, so no download progress
                        // is reported.
                        var total = response.Content.Headers.ContentLength.HasValue ? response.Content.Headers.ContentLength.Value : -1L;
                        // Needs both a known length and a progress object; missing either one
                        // still reads the body, just without reports.
                        var canReportProgress = total != -1 && progress != null;

                        // Checked before the body is read, so a failed response never reaches the
                        // read loop.
                        if (!response.IsSuccessStatusCode)
                        {
                            // The error text comes from the status code; the body is not read.
                            return TryHttpResult.Unsucceed<TResponse>(_restExceptionHandlerService.Handle(response.StatusCode), response.StatusCode);
                        }

                        using (var stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                        {
                            var totalRead = 0L;
                            var buffer = new byte[BufferSize];
                            var isMoreToRead = true;

                            do
                            {
                                // Checked before every chunk; the OperationCanceledException
                                // thrown here ends in the catch below as a failed result.
                                token.ThrowIfCancellationRequested();

                                var read = await stream.ReadAsync(buffer, 0, buffer.Length, token).ConfigureAwait(false);

                                // ReadAsync returns zero only at end of stream, which is the one
                                // exit from the loop.
                                if (read == 0)
                                {
                                    isMoreToRead = false;
                                }
                                else
                                {
                                    // A short read copies only the bytes received so stale buffer
                                    // bytes are not appended.
                                    if (read != buffer.Length)
                                    {
                                        var chunk = new byte[read];
                                        Array.Copy(buffer, chunk, read);
                                        byteData.AddRange(chunk);
                                    }
                                    else
                                    {
                                        // A full read uses every buffer byte, so the whole array
                                        // is appended with no copy.
                                        byteData.AddRange(buffer);
                                    }

                                    // Running byte count for progress, for example reads of 1024,
                                    // 1024 and 512 give 2560.
                                    totalRead += read;

                                    if (canReportProgress)
                                    {
                                        // Percent of the body, for example 512 of 2048 bytes gives
                                        // 25.
                                        progress.Report(new ProgressCompleted((totalRead * 1d) / (total * 1d) * 100));
                                    }
                                }

                            }
                            while (isMoreToRead);
                        }


                        // The body is decoded only after all bytes arrive, so a multi-byte UTF-8
                        // character split across reads stays intact.
                        var responseContent = UTF8Encoding.UTF8.GetString(byteData.ToArray(), 0, byteData.Count);

                        // Success always carries status OK here; a body that Json.NET cannot parse
                        // for TResponse throws and ends in the catch instead.
                        return TryHttpResult.Create(true, JsonConvert.DeserializeObject<TResponse>(responseContent), null, HttpStatusCode.OK);
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions are reported with status OK, so callers must check success, not the
                // code.
                return TryHttpResult.Unsucceed<TResponse>(e.Message, HttpStatusCode.OK);
            }
        }

        public virtual Task<TryHttpResult<TResponse>> GetAsync<TResponse>(string url)
        {
            return GetAsync<TResponse>(url, null);
        }

        public virtual Task<TryHttpResult<TResponse>> GetAsync<TResponse>(string url, Dictionary<string, string> headers)
        {
            // GET has no progress overload, so the chain goes straight from headers to the
            // cancellation token.
            return GetAsync<TResponse>(url, headers, CancellationToken.None);
        }

        public virtual async Task<TryHttpResult<TResponse>> GetAsync<TResponse>(string url, Dictionary<string, string> headers, CancellationToken token)
        {
            try
            {
                using (var request = new HttpRequestMessage(HttpMethod.Get, url))
                {
                    // Headers are copied the same way as in POST, with the same Headers.Add rules.
                    if (headers != null)
                    {
                        foreach (var header in headers)
                        {
                            request.Headers.Add(header.Key, header.Value);
                        }
                    }

                    // Default completion buffers the whole body; no progress is reported for GET.
                    using (var response = await Client.SendAsync(request, token).ConfigureAwait(false))
                    {
                        // As in POST, the body of an error response is not read, and only the
                        // status code chooses the error text.
                        if (!response.IsSuccessStatusCode)
                        {
                            return TryHttpResult.Unsucceed<TResponse>(_restExceptionHandlerService.Handle(response.StatusCode), response.StatusCode);
                        }

                        // The whole body has already been buffered by SendAsync, so this call
                        // reads it as a single string.
                        var responseContent = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                        return TryHttpResult.Create(true, JsonConvert.DeserializeObject<TResponse>(responseContent), null, HttpStatusCode.OK);

                    }
                }
            }
            catch (Exception e)
            {
                return TryHttpResult.Unsucceed<TResponse>(e.Message, HttpStatusCode.OK);
            }
        }
    }
}
