namespace GameStateManagement
{
    /// <summary>
    /// The Mode of input can be an exclusive flag:
    ///     Camera - right analog stick moves camera
    ///     Pointer - right analog stick moves pointer 
    /// </summary>
    enum InputMode
    {
        Camera,         // right analog stick controls camera
        Pointer,        // right analog stick controls frame advance tool
    };
}
