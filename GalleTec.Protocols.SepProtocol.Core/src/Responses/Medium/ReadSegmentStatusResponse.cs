/*
 * Exposes data byte 1 as a SegmentStatusType, cast on every access.
 */
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses.Medium
{

  public sealed class ReadSegmentStatusResponse : DeviceResponse
  {
    private const int _isActiveIndex = 1;

    public SegmentStatusType SegmentStatus => (SegmentStatusType)Data[_isActiveIndex];

    public ReadSegmentStatusResponse() : base()
    {
    }
  }
}
