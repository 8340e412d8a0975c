namespace ObroRio.EasyAccess.Data.DataLayer.Migrations
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.2-31219")]
    public sealed class Ver_02_00_02 : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Ver_02_00_02));
        
        string IMigrationMetadata.Id
        {
            get { return "201712190915083_Ver_02_00_02"; }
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
            CreateTable(
                "People.Persons_LockingPlans",
                c => new
                    {
                        PersonId = c.Int(nullable: false),
                        LockingPlanId = c.Int(nullable: false),
                    })
                .PrimaryKey(t => new { t.PersonId, t.LockingPlanId })
                .ForeignKey("People.Person", t => t.PersonId, cascadeDelete: true)
                .ForeignKey("Sites.Lockingplan", t => t.LockingPlanId, cascadeDelete: true)
                .Index(t => t.PersonId)
                .Index(t => t.LockingPlanId);
            
        }
        
        public override void Down()
        {
            DropForeignKey("People.Persons_LockingPlans", "LockingPlanId", "Sites.Lockingplan");
            DropForeignKey("People.Persons_LockingPlans", "PersonId", "People.Person");
            DropIndex("People.Persons_LockingPlans", new[] { "LockingPlanId" });
            DropIndex("People.Persons_LockingPlans", new[] { "PersonId" });
            DropTable("People.Persons_LockingPlans");
        }
    }
}
