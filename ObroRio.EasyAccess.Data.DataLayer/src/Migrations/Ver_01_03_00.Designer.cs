namespace ObroRio.EasyAccess.Data.DataLayer.Migrations
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.2-31219")]
    public sealed partial class Ver_01_03_00 : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Ver_01_03_00));
        
        string IMigrationMetadata.Id
        {
            get { return "201506051130498_Ver_01_03_00"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
    }
}
