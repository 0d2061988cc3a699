/*
 * Lists Bluetooth LE advertising data type codes as an enum and keeps a parallel table from each
 * enum member to a byte value. Looking up a member returns its byte, which matches the member's
 * numeric value for every entry but one. GAP_ADTYPE_MANUFACTURER_SPECIFIC maps to 0xFF against its
 * enum value of 0x15, so casting that member and looking it up give different bytes.
 */
using System.Collections.Generic;

namespace DataLogger.HeartRateSensor
{
    public static class Polar
    {
        /// <summary>
        /// Values run from 0x00 to 0x15 with no gaps, 22 members in all.
        /// </summary>
        public enum AD_TYPE
        {
            GAP_ADTYPE_UNKNOWN = 0x00,
            GAP_ADTYPE_FLAGS = 0x01,
            GAP_ADTYPE_16BIT_MORE = 0x02,
            GAP_ADTYPE_16BIT_COMPLETE = 0x03,
            GAP_ADTYPE_32BIT_MORE = 0x04,
            GAP_ADTYPE_32BIT_COMPLETE = 0x05,
            GAP_ADTYPE_128BIT_MORE = 0x06,
            GAP_ADTYPE_128BIT_COMPLETE = 0x07,
            GAP_ADTYPE_LOCAL_NAME_SHORT = 0x08,
            GAP_ADTYPE_LOCAL_NAME_COMPLETE = 0x09,
            GAP_ADTYPE_POWER_LEVEL = 0x0A,
            GAP_ADTYPE_OOB_CLASS_OF_DEVICE = 0x0B,
            GAP_ADTYPE_OOB_SIMPLE_PAIRING_HASHC = 0x0C,
            GAP_ADTYPE_OOB_SIMPLE_PAIRING_RANDR = 0x0D,
            GAP_ADTYPE_SM_TK = 0x0E,
            GAP_ADTYPE_SM_OOB_FLAG = 0x0F,
            GAP_ADTYPE_SLAVE_CONN_INTERVAL_RANGE = 0x10,
            GAP_ADTYPE_SIGNED_DATA = 0x11,
            GAP_ADTYPE_SERVICES_LIST_16BIT = 0x12,
            GAP_ADTYPE_SERVICES_LIST_128BIT = 0x13,
            GAP_ADTYPE_SERVICE_DATA = 0x14,
            GAP_ADTYPE_MANUFACTURER_SPECIFIC = 0x15
        }

        /// <summary>
        /// Holds one entry per enum member, 22 in all, so a lookup by any declared member finds a
        /// byte.
        /// </summary>
        public static Dictionary<AD_TYPE, byte> AD_Type_dict = new Dictionary<AD_TYPE, byte>()
        {
            { AD_TYPE.GAP_ADTYPE_UNKNOWN, 0x00 },
            { AD_TYPE.GAP_ADTYPE_FLAGS, 0x01 },
            { AD_TYPE.GAP_ADTYPE_16BIT_MORE, 0x02 },
            { AD_TYPE.GAP_ADTYPE_16BIT_COMPLETE, 0x03 },
            { AD_TYPE.GAP_ADTYPE_32BIT_MORE, 0x04 },
            { AD_TYPE.GAP_ADTYPE_32BIT_COMPLETE, 0x05 },
            { AD_TYPE.GAP_ADTYPE_128BIT_MORE, 0x06 },
            { AD_TYPE.GAP_ADTYPE_128BIT_COMPLETE, 0x07 },
            { AD_TYPE.GAP_ADTYPE_LOCAL_NAME_SHORT, 0x08 },
            { AD_TYPE.GAP_ADTYPE_LOCAL_NAME_COMPLETE, 0x09 },
            { AD_TYPE.GAP_ADTYPE_POWER_LEVEL, 0x0A },
            { AD_TYPE.GAP_ADTYPE_OOB_CLASS_OF_DEVICE, 0x0B },
            { AD_TYPE.GAP_ADTYPE_OOB_SIMPLE_PAIRING_HASHC, 0x0C },
            { AD_TYPE.GAP_ADTYPE_OOB_SIMPLE_PAIRING_RANDR, 0x0D },
            { AD_TYPE.GAP_ADTYPE_SM_TK, 0x0E },
            { AD_TYPE.GAP_ADTYPE_SM_OOB_FLAG, 0x0F },
            { AD_TYPE.GAP_ADTYPE_SLAVE_CONN_INTERVAL_RANGE, 0x10 },
            { AD_TYPE.GAP_ADTYPE_SIGNED_DATA, 0x11 },
            { AD_TYPE.GAP_ADTYPE_SERVICES_LIST_16BIT, 0x12 },
            { AD_TYPE.GAP_ADTYPE_SERVICES_LIST_128BIT, 0x13 },
            { AD_TYPE.GAP_ADTYPE_SERVICE_DATA, 0x14 },
            { AD_TYPE.GAP_ADTYPE_MANUFACTURER_SPECIFIC, 0xFF }



        };
    }
}
