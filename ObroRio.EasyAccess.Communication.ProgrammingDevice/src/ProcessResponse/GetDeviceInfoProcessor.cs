/*
 * Parses a device-info response from the programming device and writes its values into the stored
 * device record and into that device's detail record for the current locking plan. Process builds
 * and parses the response, then ProcessGetDeviceInfo finds the device by serial number or creates
 * a new one. It copies the firmware, memory and sync values onto the device, then finds or creates
 * the detail record for the current locking plan id and stamps it. Finally it hands the device to
 * seaDevice, stores both records and commits through the unit of work. The parsed response is
 * returned to the caller.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Devices;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Packets;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.Model.Devices;

namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.ProcessResponse
{
    /// <summary>
    /// Processor class which process result of getting Device info.
    /// </summary>
    public class GetDeviceInfoProcessor : IProcessResponse
    {
        #region private readonly fields

        private readonly IDeviceManager deviceManager;
        private readonly ICurrentUserManager userManager;
        private readonly IUnitOfWork unitOfWork;
        private readonly ISeaDevice seaDevice;

        #endregion

        #region Constructors

        /// <exception cref="ArgumentNullException">
        /// Any of passed parameters is null.
        /// </exception>
        public GetDeviceInfoProcessor(ISeaDevice seaDevice, IDeviceManager deviceManager, ICurrentUserManager userManager, IUnitOfWork unitOfWork)
        {
            // A null argument stops construction with an ArgumentNullException naming it, before
            // any field is assigned.
            if (seaDevice == null)
                throw new ArgumentNullException("seaDevice");

            if (deviceManager == null)
                throw new ArgumentNullException("deviceManager");

            if (userManager == null)
                throw new ArgumentNullException("userManager");

            if (unitOfWork == null)
                throw new ArgumentNullException("unitOfWork");

            this.seaDevice = seaDevice;
            this.deviceManager = deviceManager;
            this.userManager = userManager;
            this.unitOfWork = unitOfWork;
        }

        #endregion Constructors

        #region IProcessResponse

        /// <summary>
        /// The result comes from responseData alone. Parse has to run before ProcessGetDeviceInfo,
        /// because the processing reads the parsed properties. The same response object is then
        /// returned.
        /// </summary>
        public PacketBaseRx Process(PacketBaseTx requestCall, XElement responseData)
        {
            var response = new GetDeviceInfoResponse(responseData);
            response.Parse();

            ProcessGetDeviceInfo(response);

            return response;
        }

        #endregion

        /// <summary>
        /// A device is matched by serial number equality over all devices, and the first match
        /// wins. If two records share a serial, whichever GetAllDevices yields first is the one
        /// updated.
        /// </summary>
        private void ProcessGetDeviceInfo(GetDeviceInfoResponse devInfo)
        {
            // find my device and current locking plan
            
            Device myDevice = deviceManager.GetAllDevices().FirstOrDefault(d => d.SerialNumber == devInfo.SerialNumber);
            if (myDevice == null)
            {
                // we don't have this device ... create new one
                myDevice = deviceManager.CreateNewDevice();
                // A new device gets the fixed name "SEP" and an empty detail list, so the lookup
                // and Add on LockingPlanDetails below have a list to work on. IsNewAdded marks it
                // as created here.
                myDevice.DeviceName = "SEP";  // do not localize this
                myDevice.LockingPlanDetails = new System.Collections.Generic.List<DeviceDetails>();
                myDevice.IsNewAdded = true;
            }

            // now update all device info in locking plan
            myDevice.FirmwareVersion = devInfo.FirmwareVersion;
            // For a matched device this value is unchanged; for a newly created one, this is where
            // the serial number is set.
            myDevice.SerialNumber = devInfo.SerialNumber;
            // The device holds usage across all facilities, while the detail record below holds
            // only the current facility's share.
            myDevice.MemoryUsed = devInfo.UsedByAllFacilities;
            myDevice.InstalledMemory = devInfo.InstalledMemory;
            myDevice.InstalledRam = devInfo.InstalledRam;
            myDevice.IsSynchronized = devInfo.IsSynchronized;

            // The current locking plan id is fetched again for each detail compared and once more
            // when a detail is created. The find-or-create keeps one detail per locking plan id.
            DeviceDetails myDeviceDetail = myDevice.LockingPlanDetails.FirstOrDefault(d => d.LockingplanId == userManager.GetCurrentLockingplanId());
            if (myDeviceDetail == null)
            {
                myDeviceDetail = deviceManager.CreateNewDeviceDetails();
                myDevice.LockingPlanDetails.Add(myDeviceDetail);
                myDeviceDetail.LockingplanId = userManager.GetCurrentLockingplanId();
            }

            // Stored as local time.
            myDeviceDetail.LastSynchronization = DateTime.Now;
            myDeviceDetail.MemoryUsedByLockingPlan = devInfo.UsedByCurrentFacility;

            // seaDevice receives the updated device before anything is persisted. The detail is
            // stored before the device, and SaveChanges commits both together.
            seaDevice.SetUpDeviceInfo(myDevice);
            deviceManager.InsertOrUpdateDeviceDetails(myDeviceDetail);
            deviceManager.InsertOrUpdateDevice(myDevice);
            unitOfWork.SaveChanges();
        }
    }
}
