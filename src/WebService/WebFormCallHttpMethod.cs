/*
 * Chooses GET or POST for a web form call, with Get as 0.
 */
namespace com.garravan.Client.WebService {
    public enum WebFormCallHttpMethod {
        Get = 0,
        Post = 1
    }
}
