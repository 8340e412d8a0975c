namespace ObroRio.EasyAccess.Data.DataLayer.Migrations
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    public sealed partial class Ver_01_00_00 : DbMigration, IMigrationMetadata
    {
        [global::System.Serializable]
        private sealed class ColumnDefinitions
        {
            internal object BufferTableColumns(System.Data.Entity.Migrations.Builders.ColumnBuilder c)
            {
                return new
                    {
                        Id = c.Int(nullable: false),
                            Buffer = c.Binary(storeType: "image"),
                            ForeignKeyBuffer = c.Binary(storeType: "image"),
                            TimeStamp = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion")
                    };
            }
            
            internal object DetailTableColumns(System.Data.Entity.Migrations.Builders.ColumnBuilder c)
            {
                return new
                    {
                        Id = c.Int(nullable: false, identity: true),
                            Number = c.Int(nullable: false),
                            IndexNumber = c.Int(nullable: false),
                            ForeignAccountId = c.Int(nullable: false),
                            ForeignKeyNumber = c.Int(nullable: false),
                            ForeignKeyNumberValue = c.String(),
                            TimeStamp = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                            DetailType = c.Int()
                    };
            }
            
            internal object FirstLookupTableColumns(System.Data.Entity.Migrations.Builders.ColumnBuilder c)
            {
                return new
                    {
                        Id = c.Int(nullable: false),
                            Name = c.String(nullable: false, maxLength: 128)
                    };
            }
            
            internal object SecondLookupTableColumns(System.Data.Entity.Migrations.Builders.ColumnBuilder c)
            {
                return new
                    {
                        Id = c.Int(nullable: false),
                            Name = c.String(nullable: false, maxLength: 128)
                    };
            }
            
            internal object ScheduleTableColumns(System.Data.Entity.Migrations.Builders.ColumnBuilder c)
            {
                return new
                    {
                        Id = c.Int(nullable: false, identity: true),
                            DayOfWeek = c.Int(nullable: false),
                            IsIOX = c.Boolean(nullable: false),
                            TimeSpanStart = c.DateTime(),
                            TimeSpanEnd = c.DateTime(),
                            TimeStamp = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion")
                    };
            }
            
            internal object RevenueCaptureTableColumns(System.Data.Entity.Migrations.Builders.ColumnBuilder c)
            {
                return new
                    {
                        Id = c.Int(nullable: false, identity: true),
                            PointId = c.Int(nullable: false),
                            CaptureTimeStamp = c.DateTime(nullable: false),
                            Quality = c.Int(nullable: false),
                            ForeignAccountId = c.Int(nullable: false),
                            VehicleBasicConfigurationID = c.Int(nullable: false),
                            UserBasicConfigurationID = c.Int(nullable: false),
                            CustomerTypeForeignKey = c.Int(nullable: false),
                            RevenueName = c.String(maxLength: 200),
                            RevenueTypeName = c.String(maxLength: 64),
                            RevenueCategory = c.String(maxLength: 16)
                    };
            }
            
            internal object ThirdLookupTableColumns(System.Data.Entity.Migrations.Builders.ColumnBuilder c)
            {
                return new
                    {
                        Id = c.Int(nullable: false),
                            Name = c.String(nullable: false, maxLength: 128)
                    };
            }
            
            internal object CaptureTableColumns(System.Data.Entity.Migrations.Builders.ColumnBuilder c)
            {
                return new
                    {
                        Id = c.Int(nullable: false, identity: true),
                            PointId = c.Int(nullable: false),
                            Quality = c.Int(nullable: false),
                            CaptureTimeStampTicks = c.Int(nullable: false),
                            ForeignAccountId = c.Int(nullable: false),
                            ForeignIntBufferId = c.Int(nullable: false)
                    };
            }
            
            internal object FourthLookupTableColumns(System.Data.Entity.Migrations.Builders.ColumnBuilder c)
            {
                return new
                    {
                        Id = c.Int(nullable: false),
                            Name = c.String(nullable: false, maxLength: 128)
                    };
            }
            
            internal object FirstPositionTableColumns(System.Data.Entity.Migrations.Builders.ColumnBuilder c)
            {
                return new
                    {
                        Id = c.Int(nullable: false),
                            Pos = c.Int(nullable: false)
                    };
            }
            
            internal object SecondPositionTableColumns(System.Data.Entity.Migrations.Builders.ColumnBuilder c)
            {
                return new
                    {
                        Id = c.Int(nullable: false),
                            Pos = c.Int(nullable: false)
                    };
            }
            
            internal object CountTableColumns(System.Data.Entity.Migrations.Builders.ColumnBuilder c)
            {
                return new
                    {
                        Id = c.Int(nullable: false),
                            Count = c.Int(nullable: false)
                    };
            }
            
            internal object VersionTableColumns(System.Data.Entity.Migrations.Builders.ColumnBuilder c)
            {
                return new
                    {
                        Id = c.Int(nullable: false),
                            Ver = c.Int(nullable: false)
                    };
            }
            
            internal object FirstCaptureFrameLinkTableColumns(System.Data.Entity.Migrations.Builders.ColumnBuilder c)
            {
                return new
                    {
                        Id = c.Int(nullable: false),
                            ForeignCaptureFrameId = c.Int(nullable: false)
                    };
            }
            
            internal object SecondCaptureFrameLinkTableColumns(System.Data.Entity.Migrations.Builders.ColumnBuilder c)
            {
                return new
                    {
                        Id = c.Int(nullable: false),
                            ForeignCaptureFrameId = c.Int(nullable: false)
                    };
            }
            
            internal object ThirdCaptureFrameLinkTableColumns(System.Data.Entity.Migrations.Builders.ColumnBuilder c)
            {
                return new
                    {
                        Id = c.Int(nullable: false),
                            ForeignCaptureFrameId = c.Int(nullable: false)
                    };
            }
            
            internal object FourthCaptureFrameLinkTableColumns(System.Data.Entity.Migrations.Builders.ColumnBuilder c)
            {
                return new
                    {
                        Id = c.Int(nullable: false),
                            ForeignCaptureFrameId = c.Int(nullable: false)
                    };
            }
        }
    }
}
