namespace AlbeLix.Models.Remote.Models {
    /// <summary>
    /// One request handed to an IRemoteEndpoint.
    /// </summary>
    public class RemoteEndpointRequest {
    }
}
