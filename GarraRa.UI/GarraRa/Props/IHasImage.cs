/*
 * Exposes a value as one of the SharedImages.Images identifiers.
 */
namespace GarraRa.Props
{
    using Images = GarraRa.UI.Resources.SharedImages.Images;

    public interface IHasImage
    {
        Images ValueAsImage { get; }
    }
}
