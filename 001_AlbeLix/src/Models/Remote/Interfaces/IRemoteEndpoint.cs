/*
 * Declares an async endpoint contract: the caller passes a log, the request data and a verb, then
 * awaits a result of type T.
 */
using System.Threading.Tasks;
using AlbeLix.Models.Remote.Enums;
using AlbeLix.Models.Remote.Models;
using AbLog.Commons.Interfaces;

namespace AlbeLix.Models.Remote.Interfaces {
    public interface IRemoteEndpoint<T> {
        Task<T> Request(IAbLog log, RemoteEndpointRequest request, RemoteRequestType remoteRequestType);
    }
}
