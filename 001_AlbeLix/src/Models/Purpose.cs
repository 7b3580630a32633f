/*
 * Names four purposes; with no explicit values, Website is 0 and the default.
 */
namespace AlbeLix.Models {
    public enum Purpose {
        Website,
        Shop,
        Promotion,
        Free,
    }

    
}
