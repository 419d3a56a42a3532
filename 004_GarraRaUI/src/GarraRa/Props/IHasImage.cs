namespace GarraRa.Props
{
    using GarraRa.UI.Resources.SharedImages;

    public interface IHasImage
    {
        Images ValueAsImage { get; }
    }
}
