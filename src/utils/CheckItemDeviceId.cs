/*
 * Classifies integer device types with fixed switch lists, and every predicate returns false for
 * any unlisted id. allSpecialDevices, singleRecipeDevices and threeDishesDevices accept the same
 * four ids: 20052, 20097, 20110 and 20135. The restart predicates split those four, with 20052
 * only in disableRestartDevices and the other three only in enableRestartDevices. twoDishesDevices
 * uses two other ids.
 */
using UnityEngine;
using utils;

namespace utils
{
    public static class CheckItemDeviceId
    {

        public static bool allSpecialDevices(int itemDeviceType)
        {
            switch (itemDeviceType)
            {
                case 20052:
                case 20097:
                case 20110:
                case 20135:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// For any of the four special ids, exactly one of the two restart predicates returns true.
        /// </summary>
        public static bool disableRestartDevices(int itemDeviceType)
        {
            switch (itemDeviceType)
            {
                case 20052:
                    return true;
                default:
                    return false;
            }
        }

        public static bool enableRestartDevices(int itemDeviceType)
        {
            switch (itemDeviceType)
            {
                case 20097:
                case 20110:
                case 20135:
                    return true;
                default:
                    return false;
            }
        }

        public static bool singleRecipeDevices(int itemDeviceType)
        {
            switch (itemDeviceType)
            {
                case 20052:
                case 20097:
                case 20110:
                case 20135:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Neither 10110 nor 10060 is in any other list here, so these devices are not special and
        /// not three-dish.
        /// </summary>
        public static bool twoDishesDevices(int itemDeviceType)
        {
            switch (itemDeviceType)
            {
                case 10110:
                case 10060:
                    return true;
                default:
                    return false;
            }
        }

        public static bool threeDishesDevices(int itemDeviceType)
        {
            switch (itemDeviceType)
            {
                case 20052:
                case 20097:
                case 20110:
                case 20135:
                    return true;
                default:
                    return false;
            }
        }
    }
}
