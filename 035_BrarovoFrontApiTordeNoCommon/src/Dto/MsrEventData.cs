/*
 * Holds two track data strings and an event id. The parameterless constructor leaves both strings
 * null and EventId zero, while the three-argument constructor sets all three from its arguments.
 */
namespace Brarovo.Front.Api.TordeNo.Common.Dto
{
    public class MsrEventData
    {
        public MsrEventData()
        {
        }

        public MsrEventData(string trackDataString1, string trackDataString2, int eventId)
        {
            TrackDataString1 = trackDataString1;
            TrackDataString2 = trackDataString2;
            EventId = eventId;
        }
        
        public string TrackDataString1 { get; set; }
        public string TrackDataString2 { get; set; }
        public int EventId { get; set; }
    }
}
