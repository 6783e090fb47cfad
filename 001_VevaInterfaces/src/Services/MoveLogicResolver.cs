namespace VevaInterfaces.Services
{
    /// <summary>
    /// Resolves the IMoveLogic for the given IExtensibles.
    /// </summary>
    public delegate IMoveLogic MoveLogicResolver(params IExtensible[] secondaryExtensibles);
}
