/*
 * Describes the column layout of six tables as Entity Framework migration column definitions, kept
 * in a nested helper inside the partial migration class. Each method takes a ColumnBuilder and
 * returns an anonymous object: every property name becomes a column name, and the builder call
 * sets that column's type, nullability and generation. This is the shape that
 * DbMigration.CreateTable expects for its column lambda. The methods share no state, so they can
 * be called in any order.
 */
namespace ObroRio.EasyAccess.Data.DataLayer.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Builders;
    using ObroRio.EasyAccess.Data.Model;
    
    public sealed partial class Ver_01_00_00 : DbMigration
    {
        private sealed partial class TableColumns
        {
            /// <summary>
            /// IssueID is filled in by the database as an identity. ProjectID is required. The last
            /// three columns leave nullable unset, so they accept nulls.
            /// </summary>
            internal object IssueColumns(ColumnBuilder c)
        {
            return new {
                    IssueID = c.Int(nullable: false, identity: true),
                    ProjectID = c.Int(nullable: false),
                    AddedDateTime = c.DateTime(),
                    LastModifiedTicks = c.Long(),
                    AddedBy = c.Int(),
                }
;
            }

            /// <summary>
            /// LoginName has no maxLength, so it is unbounded, unlike the 128-character LoginName
            /// in the two link tables below. RowVersion is a fixed-length rowversion timestamp that
            /// the server rewrites on every update, which lets Entity Framework use it as a
            /// concurrency token.
            /// </summary>
            internal object UserColumns(ColumnBuilder c)
            {
                return new {
                    UserID = c.Int(nullable: false, identity: true),
                    LoginName = c.String(),
                    Password = c.String(),
                    Permission = c.String(),
                    ProjectsCanHandle = c.Long(nullable: false),
                    LoginIP = c.Long(nullable: false),
                    LoginTimes = c.Int(nullable: false),
                    IsOldVersion = c.Boolean(nullable: false),
                    RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                }
;
            }

            /// <summary>
            /// ContentID is a required Guid. Name and Size are required integers, while Type, Tag,
            /// AccessAbility, Owner and Order may be null.
            /// </summary>
            internal object AttachmentColumns(ColumnBuilder c)
            {
                return new {
                    AttachmentID = c.Int(nullable: false, identity: true),
                    ParentID = c.Int(nullable: false),
                    Type = c.Int(),
                    Tag = c.Int(),
                    AccessAbility = c.Int(),
                    Owner = c.Int(),
                    ContentID = c.Guid(nullable: false),
                    Name = c.Int(nullable: false),
                    Size = c.Int(nullable: false),
                    ExtensionName = c.String(),
                    MIMEType = c.String(),
                    Description = c.String(),
                    IsDeleted = c.Boolean(nullable: false),
                    Order = c.Int(),
                    LastModifiedDateTime = c.DateTime(nullable: false),
                }
;
            }

            /// <summary>
            /// The counter columns differ in nullability: StateCount through MaxInnerNoHasState1
            /// may be null, and the later ones are required. RowVersion works the same way as in
            /// UserColumns.
            /// </summary>
            internal object ProjectColumns(ColumnBuilder c)
            {
                return new {
                    ProjectID = c.Int(nullable: false, identity: true),
                    ProjectNo = c.Int(nullable: false),
                    StateCount = c.Int(),
                    MaxIssueIDHasState0 = c.Int(),
                    MaxInnerNoHasState0 = c.Int(),
                    MaxInnerNoHasState1 = c.Int(),
                    MaxInnerNoHasState2 = c.Int(nullable: false),
                    MaxR2NoHasState0 = c.Int(nullable: false),
                    MaxR2NoHasState1 = c.Int(nullable: false),
                    IsHidden = c.Boolean(nullable: false),
                    AddedDateTime = c.DateTime(),
                    Name = c.String(),
                    Creator = c.Int(),
                    DefaultHandler = c.Int(),
                    Order = c.Int(),
                    LastModifiedDateTime = c.DateTime(nullable: false),
                    Description = c.String(),
                    IsDeleted = c.Boolean(nullable: false),
                    RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                }
;
            }

            /// <summary>
            /// Neither column is an identity, so every row must supply both values. LoginName is
            /// capped at 128 characters.
            /// </summary>
            internal object ProjectLoginColumns(ColumnBuilder c)
            {
                return new {
                    ProjectID = c.Int(nullable: false),
                    LoginName = c.String(nullable: false, maxLength: 128),
                }
;
            }

            /// <summary>
            /// Mirrors ProjectLoginColumns, with IssueID in place of ProjectID.
            /// </summary>
            internal object IssueLoginColumns(ColumnBuilder c)
            {
                return new {
                    IssueID = c.Int(nullable: false),
                    LoginName = c.String(nullable: false, maxLength: 128),
                }
;
        }
        }
    }
}
