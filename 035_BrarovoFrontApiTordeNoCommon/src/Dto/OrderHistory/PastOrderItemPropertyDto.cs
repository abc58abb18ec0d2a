namespace Brarovo.Front.Api.TordeNo.Common.Dto.OrderHistory
{
    /// <summary>
    /// One tag of a past order's product: the tag group's name and the tag's value.
    /// </summary>
    public class PastOrderItemPropertyDto
    {
        public string Id { get; set; }

        public string Value { get; set; }
    }
}
