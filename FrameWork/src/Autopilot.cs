/*
 * Holds a snapshot of autopilot settings as public fields and fills every one of them from a
 * DataBuffer in one pass. The read order is fixed, so the buffer must supply the values in exactly
 * that sequence and with those types.
 */
namespace FrameWork
{
    public class AutoPilot
    {
        /// <summary>
        /// These are plain public fields with no checks, so each one takes whatever value the
        /// buffer yields.
        /// </summary>
        public bool AutopilotAvailable;
        public bool AutopilotMaster;
        public bool AutopilotWingLeveler;
        public bool AutopilotNav1Lock;
        public bool AutopilotHeadingLock;
        public double AutopilotHeadingLockDir;
        public bool AutopilotAltitudeLock;
        public double AutopilotAltitudeLockVar;
        public bool AutopilotAltitudeHold;
        public bool AutopilotGlideslopeHold;
        public double AutopilotPitchHoldRef;
        public bool AutopilotApproachHold;
        public bool AutopilotBackcourseHold;
        public double AutopilotVerticalHoldVar;
        public bool AutopilotFlightDirectorActive;
        public double AutopilotFlightDirectorPitch;
        public double AutopilotFlightDirectorBank;
        public bool AutopilotAirspeedHold;
        public double AutopilotAirspeedHoldVar;
        public bool AutopilotYawDamper;
        public double AutopilotRpmHoldVar;
        public bool AutopilotThrottleArm;
        public bool AutopilotTakeoffPowerActive;
        public bool AutoThrottleActive;
        public bool AutopilotNav2Lock;
        public bool AutopilotVerticalHold;
        public bool AutopilotRPMHold;
        public double AutopilotMaxBank;


        /// <summary>
        /// The ref parameter lets the method act on the caller's own buffer variable. If DataBuffer
        /// is a struct, its read position therefore advances for the caller as well.
        /// </summary>
        public void ReadFromDataBuffer /*Serialisation*/(ref DataBuffer rBuf)
        {
            {
                AutopilotAvailable = rBuf.ReadBool();
                AutopilotMaster = rBuf.ReadBool();
                AutopilotWingLeveler = rBuf.ReadBool();
                AutopilotNav1Lock = rBuf.ReadBool();
                AutopilotHeadingLock = rBuf.ReadBool();
                // A lock flag and its target value are mostly read as neighbours, a bool followed
                // by a double. The sequence has to stay exact, because one bool read where a
                // double is stored would shift every later read.
                AutopilotHeadingLockDir = rBuf.ReadDouble();
                AutopilotAltitudeLock = rBuf.ReadBool();
                AutopilotAltitudeLockVar = rBuf.ReadDouble();
                AutopilotAltitudeHold = rBuf.ReadBool();
                AutopilotGlideslopeHold = rBuf.ReadBool();
                AutopilotPitchHoldRef = rBuf.ReadDouble();
                AutopilotApproachHold = rBuf.ReadBool();
                AutopilotBackcourseHold = rBuf.ReadBool();
                AutopilotVerticalHoldVar = rBuf.ReadDouble();
                AutopilotFlightDirectorActive = rBuf.ReadBool();
                AutopilotFlightDirectorPitch = rBuf.ReadDouble();
                AutopilotFlightDirectorBank = rBuf.ReadDouble();
                AutopilotAirspeedHold = rBuf.ReadBool();
                AutopilotAirspeedHoldVar = rBuf.ReadDouble();
                AutopilotYawDamper = rBuf.ReadBool();
                // The RPM value is read here, but its flag, AutopilotRPMHold, comes near the end.
                // The sequence follows this listing, not any pairing of flag with value.
                AutopilotRpmHoldVar = rBuf.ReadDouble();
                AutopilotThrottleArm = rBuf.ReadBool();
                AutopilotTakeoffPowerActive = rBuf.ReadBool();
                AutoThrottleActive = rBuf.ReadBool();
                AutopilotNav2Lock = rBuf.ReadBool();
                AutopilotVerticalHold = rBuf.ReadBool();
                AutopilotRPMHold = rBuf.ReadBool();
                // The maximum bank is the last value read, so the buffer is left positioned just
                // past it.
                AutopilotMaxBank = rBuf.ReadDouble();
            }
        }

    }
}
