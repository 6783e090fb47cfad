using System;

namespace CommonLightweightUtils.Deployment
{
    /// <summary>
    /// A deployment that can be reverted and deployed again; disposing it removes what it keeps
    /// as backup.
    /// </summary>
    public interface IRevertableDeploymentLogic : IDisposable
    {
        void PerformInitialDeployment();

        void ReDeploy();

        void RevertDeployment();
    }
}
