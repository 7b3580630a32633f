/*
 * Selects the verb passed to IRemoteEndpoint.Request; Post is 0, so it is the default.
 */
namespace AlbeLix.Models.Remote.Enums {
    public enum RemoteRequestType {
        Post,
        Get,
    }
}
