/*
 * Names of the photo-service commands; ModelComponent runs lines starting with them directly.
 */
namespace ModelComponent
{
    public static class PhotoServiceConstants
    {
        public const string TakePhotoCommandName = "TakePhoto";
        public const string GetPhotoCommandName = "GetPhoto";
        public const string DeletePhotoCommandName = "DeletePhoto";
    }
}
