using ObroRio.EasyAccess.Data.Model.GarbeRia;
using System;
using System.Linq;

namespace ObroRio.EasyAccess.Data.Model.Extensions
{
    /// <summary>
    /// Contains extensions to <see cref="UiuDevice"/>..
    /// </summary>
    public static class UiuDeviceExtensions
    {
        /// <summary>
        /// Gets all <see cref="UiuComponent"/>s.
        /// </summary>
        /// <param name="entity">The uiu device.</param>
        /// <returns>
        /// A list of UIU components.
        /// </returns>
        public static UiuComponent[] GetUiuComponents(this UiuDevice entity)
        {
            // The array always has six slots in interface order, 1 to 6 at index 0 to 5, and unset
            // components remain null entries.
            return new[]
            {
                entity.UiuComponent1, entity.UiuComponent2, entity.UiuComponent3, entity.UiuComponent4,
                entity.UiuComponent5, entity.UiuComponent6
            };
        }

        /// <summary>
        /// Gets the uiu component from interface.
        /// </summary>
        /// <param name="uiuDevice">The uiu device.</param>
        /// <param name="interfaceId">The interface id.</param>
        /// <returns>The requested <see cref="UiuComponent"/>.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">interfaceId</exception>
        public static UiuComponent GetUiuComponentFromInterface(this UiuDevice uiuDevice, int interfaceId)
        {
            // Interface numbers are 1-based, so 1 maps to UiuComponent1 and 6 to UiuComponent6; 0
            // or 7 throws.
            switch (interfaceId)
            {
                case 1:
                    return uiuDevice.UiuComponent1;
                case 2:
                    return uiuDevice.UiuComponent2;
                case 3:
                    return uiuDevice.UiuComponent3;
                case 4:
                    return uiuDevice.UiuComponent4;
                case 5:
                    return uiuDevice.UiuComponent5;
                case 6:
                    return uiuDevice.UiuComponent6;
                // The value may be in range but still return null when that slot has not been
                // assigned.
                default:
                    throw new ArgumentOutOfRangeException("interfaceId");
            }
        }

        /// <summary>
        /// Sets the uiu component.
        /// </summary>
        /// <param name="uiuDevice">The uiu device.</param>
        /// <param name="uiuComponent">The uiu component.</param>
        /// <exception cref="System.IndexOutOfRangeException">Unsupported interface number. (UiuDevice)</exception>
        public static void AssignUiuComponent(this UiuDevice uiuDevice, UiuComponent uiuComponent)
        {
            // The slot is chosen from the component's own InterfaceNumber, so an existing
            // component in that slot is overwritten. A null component throws before the switch is
            // reached.
            switch (uiuComponent.InterfaceNumber)
            {
                case 1:
                    uiuDevice.UiuComponent1 = uiuComponent;
                    break;
                case 2:
                    uiuDevice.UiuComponent2 = uiuComponent;
                    break;
                case 3:
                    uiuDevice.UiuComponent3 = uiuComponent;
                    break;
                case 4:
                    uiuDevice.UiuComponent4 = uiuComponent;
                    break;
                case 5:
                    uiuDevice.UiuComponent5 = uiuComponent;
                    break;
                case 6:
                    uiuDevice.UiuComponent6 = uiuComponent;
                    break;
                // This throws IndexOutOfRangeException, not the ArgumentOutOfRangeException thrown
                // by GetUiuComponentFromInterface, so callers that catch one will not catch the
                // other.
                default:
                    throw new IndexOutOfRangeException("Unsupported interface number. (UiuDevice)");
            }
        }
    }
}
