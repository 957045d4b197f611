namespace GameStateManagement
{
    enum CameraControlType
    {
        OrbitManual,    // Standard Avatar fly around by hand
        OrbitAuto,      // Automatically orbit the avatars
        FreeRoam,       // "FIRST PERSON SHOOTER" camera free form 
        /// <summary>
        /// MAX equals 3, the mode count, by default numbering.
        /// </summary>
        MAX
    };
}
