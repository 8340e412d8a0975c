/*
 * Bundles a base service GUID with its tx and rx GUIDs and offers two preset triples.
 */
using System;

namespace GalleTec.Platforms.Abstractions
{

    public record BleUartService(Guid baseService, Guid tx, Guid rx)
    {
        /// <summary>
        /// Preset whose three GUIDs share one suffix and differ only in the first group: 0001 base,
        /// 0002 tx, 0003 rx.
        /// </summary>
        public static BleUartService ProteusBleService = new BleUartService(
            Guid.Parse("6E400001-C352-11E5-953D-0002A5D5C51B"),
            Guid.Parse("6E400002-C352-11E5-953D-0002A5D5C51B"),
            Guid.Parse("6E400003-C352-11E5-953D-0002A5D5C51B")
        );
        /// <summary>
        /// Same 0001/0002/0003 layout as the preset above, on another suffix.
        /// </summary>
        public static BleUartService NordicNusBleService = new BleUartService(
            Guid.Parse("6E400001-B5A3-F393-E0A9-E50E24DCCA9E"),
            Guid.Parse("6E400002-B5A3-F393-E0A9-E50E24DCCA9E"),
            Guid.Parse("6E400003-B5A3-F393-E0A9-E50E24DCCA9E")
        );

    }
}
