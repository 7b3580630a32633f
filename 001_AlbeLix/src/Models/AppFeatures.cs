namespace AlbeLix.Models
{
    /// <summary>
    /// The feature set of one product, held by AppInformation.Features.
    /// </summary>
    public class AppFeatures
    {
        public bool TipScreen { get; set; }

        public AppFeatures DeepCopy()
        {
            return (AppFeatures) MemberwiseClone();
        }
    }
}
