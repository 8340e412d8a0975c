using Autofac;
using ObroRio.EasyAccess.Presentation.Common.Modularity;

namespace ObroRio.EasyAccess.Presentation.SpeedyMatrix
{
    /// <summary>
    /// Autofac module that registers the matrix printing options dialog, which the print locking
    /// plan matrix command opens by the name "MatrixPrintingOptions".
    /// </summary>
    public class SpeedyMatrixModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            builder.RegisterSeaComponent("MatrixPrintingOptions", typeof(SpeedyMatrixModule));
        }
    }
}
