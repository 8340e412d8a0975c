namespace ObroRio.EasyAccess.Data.DataLayer.Migrations
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.2-31219")]
    public sealed class Ver_02_08_00 : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Ver_02_08_00));
        
        string IMigrationMetadata.Id
        {
            get { return "202207141103086_Ver_02_08_00"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
        
        public override void Up()
        {
            ManualUp();
        }
        
        public override void Down()
        {
            ManualDown();
        }

        private void ManualUp()
        {
            Sql(@"
                UPDATE [Media].[MediumCapacity]
                        SET OccupiedBlocks = ISNULL(Blocks, 0)
                    FROM [Media].[MediumCapacity] AS C
                    JOIN [Media].[Medium] AS M ON M.MediumCapacityId = C.Id
                    JOIN [Sites].[Lockingplan] AS LP ON M.LockingplanId = LP.Id
                    INNER JOIN (
                        SELECT MAP.MediumId AS MediumId, SUM(AP.BlockSize) AS Blocks
                            FROM [AccessProfiles].[Media_AccessProfiles] AS MAP
                            LEFT JOIN [AccessProfiles].[AccessProfile] AS AP ON AP.Id = MAP.AccesProfileId
                            GROUP BY MAP.MediumId
                    ) AS X
                        ON M.Id = X.MediumId
                    WHERE
                        LP.PhilosophyId = 6");
            Sql(@"               
                UPDATE [Media].[MediumCapacity]
                    SET OccupiedBlocks = 0
                FROM [Media].[MediumCapacity] AS C
	                JOIN [Media].[Medium] AS M ON M.MediumCapacityId = C.Id
	                LEFT JOIN [AccessProfiles].[Media_AccessProfiles] AS A ON A.MediumId = M.Id
	                WHERE A.AccesProfileId IS NULL");
        }

        private void ManualDown()
        {
            // Nothing to do...
        }
    }
}
