namespace VevaInterfaces.Services
{
    /// <summary>
    /// Defines a service that handles move behaviour for an IExtensible and its secondary IExtensibles.
    /// 
    /// Apps must register a new move logic instance using the general purpose IMoveLogic interface
    /// as its operating class using the RegisterMoveLogic(MoveLogicResolver) delegate.
    /// 
    /// Other app components may subsequently use this interface
    /// - to retrieve the current move logic instance for the given IExtensibles
    ///   GetMoveLogicFor(params IExtensible[]) 
    /// - to start, stop and abor a move option
    ///   IMoveLogic.StartMove(Point), IMoveLogic.StopMove(), IMoveLogic.AbortMove()
    /// - to notify the move logic instance about incremental mouse drag events
    ///   IMoveLogic.MoveBy(Vector); 
    /// - to insert a state into the change set
    ///   IMoveLogic.AddPointModifierState(IPointModifierState).
    /// </summary>
    /// <remarks>
    /// All move logic instances that have been registered previously are considered volatile and will be
    /// released without notice. Only the move logic subscriber is responsible to manage it any further.
    /// 
    /// This service as well as registered IMoveLogic instances are not thread safe and expected to be used
    /// from the main thread only.
    /// </remarks>
    public interface IMoveLogicService
    {
        /// <summary>
        /// Registers a MoveLogicResolver.
        /// </summary>
        IMoveLogicService RegisterMoveLogic(MoveLogicResolver moveLogicResolver);

        /// <summary>
        /// Resolves the IMoveLogic for the given IExtensibles.
        /// </summary>        
        IMoveLogic GetMoveLogicFor(params IExtensible[] secondaryExtensibles);
    }
}
