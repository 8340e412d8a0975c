/*
 * Defines the forward step of an Entity Framework 6 code-first migration that creates nine dbo
 * tables. Up adds each table through CreateTable's fluent builder, chaining primary keys, foreign
 * keys and indexes where they are declared. Only StartupManagers and RootTag get foreign keys.
 */
namespace ObroRio.EasyAccess.Data.DataLayer.Migrations;

using System;
using System.Data.Entity.Infrastructure.Annotations;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Builders;
using System.Data.Entity.Migrations.Infrastructure;

public sealed partial class Ver_01_00_00 : DbMigration, IMigrationMetadata
{
    /// <summary>
    /// Runs when the migration is applied. Each CreateTable call records an operation that the
    /// migrator turns into SQL for the target database.
    /// </summary>
    public override void Up()
    {
        // The composite key lets each (Serial, ImageId) pair appear only once. Cascade delete on
        // both sides means deleting a document or an image also removes its rows here.
        this.CreateTable(
                "dbo.StartupManagers",
                c => new
                {
                    Serial = c.Int(false),
                    ImageId = c.String(false, 128),
                })
            .PrimaryKey(t => new
            {
                t.Serial,
                t.ImageId,
            })
            .ForeignKey("dbo.Documents", t => t.Serial, cascadeDelete: true)
            .ForeignKey("dbo.Images", t => t.ImageId, cascadeDelete: true)
            .Index(t => t.Serial)
            .Index(t => t.ImageId);

        // No key or index is declared, so the schema does not stop duplicate pairs.
        this.CreateTable(
                "dbo.DocumentImages",
                c => new
                {
                    Serial = c.Int(false),
                    ImageId = c.String(false, 128),
                });

        // c.Int(false, true) makes Serial a non-nullable identity column. Mark is required and at
        // most 64 characters, while PreviewPath may be null.
        this.CreateTable(
                "dbo.Documents",
                c => new
                {
                    Serial = c.Int(false, true),
                    Mark = c.String(false, 64),
                    PreviewPath = c.String(maxLength: 64),
                })
            .PrimaryKey(t => t.Serial);

        // TickTmp is a rowversion, which the server changes on every update, and timestamp: true
        // makes EF use it as a concurrency token. Without cascade delete, deleting an image that
        // still has RootTag rows is rejected.
        this.CreateTable(
                "dbo.RootTag",
                c => new
                {
                    Serial = c.Int(false, true),
                    ImageId = c.Int(false),
                    TagPath = c.String(maxLength: 128),
                    StartPosition = c.Int(false),
                    StopPosition = c.Int(false),
                    TickTmp = c.Binary(false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                })
            .PrimaryKey(t => t.Serial)
            .ForeignKey("dbo.Images", t => t.ImageId, cascadeDelete: false)
            .Index(t => t.ImageId);

        // Has the same columns as DocumentImages and likewise no key.
        this.CreateTable(
                "dbo.RootTagImages",
                c => new
                {
                    Serial = c.Int(false),
                    ImageId = c.String(false, 128),
                });

        // Code and Name are required, and Sequence cannot be null.
        this.CreateTable(
                "dbo.BaseGroups",
                c => new
                {
                    Serial = c.Int(false, true),
                    Sequence = c.Int(false),
                    Code = c.String(false, 64),
                    IconPath = c.String(maxLength: 256),
                    TickTmp = c.Binary(false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                    Name = c.String(false, 128),
                })
            .PrimaryKey(t => t.Serial);

        // c.Time(false, 7) maps to SQL time(7), a time of day with 100-nanosecond precision and no
        // date part. SeekerPlus and Creator are the only nullable columns.
        this.CreateTable(
                "dbo.Projects",
                c => new
                {
                    Serial = c.Int(false, true),
                    CreateTime = c.Time(false, 7),
                    StartTime = c.Time(false, 7),
                    StopTime = c.Time(false, 7),
                    PauseTime = c.Time(false, 7),
                    ResumeTime = c.Time(false, 7),
                    ModifyTime = c.Time(false, 7),
                    Seeker = c.Int(false),
                    Undeletable = c.Boolean(false),
                    IsStored = c.Boolean(false),
                    IsLocked = c.Boolean(false),
                    Precious = c.Boolean(false),
                    AuthorizedRead = c.Boolean(false),
                    AuthorizedEdit = c.Boolean(false),
                    AuthorizedDelete = c.Boolean(false),
                    AuthorizedShare = c.Boolean(false),
                    IsPrimary = c.Boolean(false),
                    IsValid = c.Boolean(false),
                    IsHidden = c.Boolean(false),
                    Stamp = c.Binary(false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                    SeekerPlus = c.Int(),
                    Creator = c.Int(),
                })
            .PrimaryKey(t => t.Serial);

        // Like the other image tables, this has only columns and no key.
        this.CreateTable(
                "dbo.ProjectImages",
                c => new
                {
                    Serial = c.Int(false),
                    ImageId = c.String(false, 128),
                });

        // Keyless, with the same two columns as the other image tables.
        this.CreateTable(
                "dbo.GroupImages",
                c => new
                {
                    Serial = c.Int(false),
                    ImageId = c.String(false, 128),
                });
    }
}
