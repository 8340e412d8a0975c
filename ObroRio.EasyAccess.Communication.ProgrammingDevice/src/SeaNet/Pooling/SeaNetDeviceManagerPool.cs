/*
 * Keeps the device managers that a derived pool loads in Initialize, and finds them by id. Dispose
 * sets the list to null and does not dispose the managers.
 */
namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Pooling
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public abstract class SeaNetDeviceManagerPool : ISeaNetDeviceManagerPool, IDisposable
    {
        public abstract void Initialize();

        protected List<ISeaNetDeviceManager> Devices { get; set; }
        
        #region IDisposable Support

        public void Dispose()
        {
            this.Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            this.Devices = null;
        }

        #endregion

        public ISeaNetDeviceManager GetDeviceManager(int id)
        {
            // With no list, an unknown id gives null; with duplicate ids the first match wins.
            return this.Devices == null
                       ? null
                       : this.Devices.FirstOrDefault(d => d.Id == id);
        }

        public int[] GetDeviceManagerIds()
        {
            // Gives an empty array rather than null while the list is unset.
            return this.Devices != null 
                       ? this.Devices.Select(d => d.Id).ToArray() 
                       : Array.Empty<int>();
        }
    }
}
