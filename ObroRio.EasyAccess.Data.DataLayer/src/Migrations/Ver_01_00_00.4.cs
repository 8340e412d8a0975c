/*
 * Builds the first version of the database schema as an Entity Framework Code First migration.
 * When the migration is applied, Up records table and index operations in order, and the migrator
 * turns them into SQL. It creates a wide person table with an identity primary key, then four
 * small two-column tables. Last, it adds indexes on the person table's login, card and fingerprint
 * columns. The indexes come after the tables because an index can only be built on a table that
 * already exists.
 */
using System;
using System.CodeDom.Compiler;
using System.Data.Entity.Infrastructure.Annotations;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Builders;
using System.Data.Entity.Migrations.Infrastructure;
namespace ObroRio.EasyAccess.Data.DataLayer.Migrations
{
	public sealed partial class Ver_01_00_00 : DbMigration, IMigrationMetadata
	{
		/// <summary>
		/// Creates every table first and every index after, in a fixed order. Each call only adds
		/// an operation to the migration's list, so nothing reaches the database until the migrator
		/// runs the whole list.
		/// </summary>
		public override void Up()
		{
			// The column arguments are positional. For Int, the first two are nullable and
			// identity, so ID is a non-null auto-numbered key. For String, the first two are
			// nullable and maxLength, so LoginName is non-null and capped at 64 characters. A null
			// first argument, as on most columns here, leaves the column nullable. RegisterDate,
			// Flag1 to Flag9, StartTime and EndTime pass false and so are required. The chained
			// PrimaryKey call makes ID the key under the default constraint name.
			this.CreateTable("dbo.U_Person", (ColumnBuilder c) => new {
				ID = c.Int(false, true, default(int?), null, null, null, null),
				LoginName = c.String(false, 64, default(bool?), default(bool?), null, null, null, null, null),
				UserRole = c.Int(false, false, default(int?), null, null, null, null),
				IsDisable = c.Boolean(false, default(bool?), null, null, null, null),
				PersonName = c.String(default(bool?), 500, default(bool?), default(bool?), null, null, null, null, null),
				CardID = c.String(default(bool?), 30, default(bool?), default(bool?), null, null, null, null, null),
				FingerPrint0 = c.String(default(bool?), 30, default(bool?), default(bool?), null, null, null, null, null),
				FingerPrint1 = c.String(default(bool?), 128, default(bool?), default(bool?), null, null, null, null, null),
				FingerPrint2 = c.String(default(bool?), 128, default(bool?), default(bool?), null, null, null, null, null),
				FingerPrint3 = c.String(default(bool?), 128, default(bool?), default(bool?), null, null, null, null, null),
				FingerPrint4 = c.String(default(bool?), 128, default(bool?), default(bool?), null, null, null, null, null),
				FingerPrintData0 = c.String(default(bool?), 32, default(bool?), default(bool?), null, null, null, null, null),
				FingerPrintData1 = c.String(default(bool?), 24, default(bool?), default(bool?), null, null, null, null, null),
				FingerPrintData2 = c.String(default(bool?), 24, default(bool?), default(bool?), null, null, null, null, null),
				FingerPrintData3 = c.String(default(bool?), 24, default(bool?), default(bool?), null, null, null, null, null),
				FingerPrintData4 = c.String(default(bool?), 24, default(bool?), default(bool?), null, null, null, null, null),
				StrJSON = c.String(default(bool?), 30, default(bool?), default(bool?), null, null, null, null, null),
				StrJSONVersion = c.String(default(bool?), 30, default(bool?), default(bool?), null, null, null, null, null),
				StrPassword = c.String(default(bool?), 128, default(bool?), default(bool?), null, null, null, null, null),
				StrPasswordSalt = c.String(default(bool?), 128, default(bool?), default(bool?), null, null, null, null, null),
				StrResetPwdCode = c.String(default(bool?), 128, default(bool?), default(bool?), null, null, null, null, null),
				StrResetPwdCodeSalt = c.String(default(bool?), 128, default(bool?), default(bool?), null, null, null, null, null),
				StrResetPwdExpDate = c.String(default(bool?), 32, default(bool?), default(bool?), null, null, null, null, null),
				StrResetPwdExtra = c.String(default(bool?), 24, default(bool?), default(bool?), null, null, null, null, null),
				StrDeviceType0 = c.String(default(bool?), 24, default(bool?), default(bool?), null, null, null, null, null),
				StrDeviceType1 = c.String(default(bool?), 24, default(bool?), default(bool?), null, null, null, null, null),
				StrDeviceType2 = c.String(default(bool?), 24, default(bool?), default(bool?), null, null, null, null, null),
				LastUpdate = c.DateTime(default(bool?), null, null, null, null, null, null),
				Version = c.String(default(bool?), 50, default(bool?), default(bool?), null, null, null, null, null),
				DeleteDate = c.DateTime(default(bool?), null, null, null, null, null, null),
				DeleteVersion = c.String(default(bool?), 50, default(bool?), default(bool?), null, null, null, null, null),
				StrRegisterDate = c.Int(default(bool?), false, null, null, null, null, null),
				RegisterDate = c.Int(false, false, null, null, null, null, null),
				RegisterVersion = c.String(default(bool?), 50, default(bool?), default(bool?), null, null, null, null, null),
				Flag0 = c.Int(default(bool?), false, null, null, null, null, null),
				FlagVersion = c.String(default(bool?), 50, default(bool?), default(bool?), null, null, null, null, null),
				Flag1 = c.Boolean(false, default(bool?), null, null, null, null),
				Flag2 = c.Boolean(false, default(bool?), null, null, null, null),
				Flag3 = c.Boolean(false, default(bool?), null, null, null, null),
				Flag4 = c.Int(false, false, null, null, null, null, null),
				Flag5 = c.Boolean(false, default(bool?), null, null, null, null),
				Flag6 = c.Int(false, false, null, null, null, null, null),
				Flag7 = c.Boolean(false, default(bool?), null, null, null, null),
				Flag8 = c.Boolean(false, default(bool?), null, null, null, null),
				Flag9 = c.Boolean(false, default(bool?), null, null, null, null),
				StartTime = c.Time(false, 7, default(TimeSpan?), null, null, null, null),
				EndTime = c.Time(false, 7, default(TimeSpan?), null, null, null, null)
			}, null, true).PrimaryKey(t => t.ID, null);
			// This table and the next two each hold an int ID and a required UserCode of up to 128
			// characters. None of them is chained to PrimaryKey, so this migration gives them no
			// key.
			this.CreateTable("dbo.U_Test", (ColumnBuilder c) => new {
				ID = c.Int(false, false, default(int?), null, null, null, null),
				UserCode = c.String(false, 128, default(bool?), default(bool?), null, null, null, null, null)
			}, null, true);
			this.CreateTable("dbo.U_TestChain", (ColumnBuilder c) => new {
				ID = c.Int(false, false, default(int?), null, null, null, null),
				UserCode = c.String(false, 128, default(bool?), default(bool?), null, null, null, null, null)
			}, null, true);
			// Unlike the other small tables, the second column here is a required int rather than
			// a string.
			this.CreateTable("dbo.U_TestLink", (ColumnBuilder c) => new {
				ID = c.Int(false, false, default(int?), null, null, null, null),
				IColumn = c.Int(false, false, default(int?), null, null, null, null)
			}, null, true);
			this.CreateTable("dbo.U_TestCode", (ColumnBuilder c) => new {
				ID = c.Int(false, false, default(int?), null, null, null, null),
				UserCode = c.String(false, 128, default(bool?), default(bool?), null, null, null, null, null)
			}, null, true);
			// A unique index means a second row with an existing LoginName is rejected by the
			// database. Since LoginName is non-null with a 64-character limit, every person needs
			// a distinct login.
			this.CreateIndex("dbo.U_Person", "LoginName", true, null);
			// Non-unique, so several people may share a CardID and many rows may leave it null.
			// The index only speeds up lookups by card.
			this.CreateIndex("dbo.U_Person", "CardID", false, null);
			// FingerPrint1 to FingerPrint4 are each indexed without uniqueness. FingerPrint0,
			// which is capped at 30 characters, gets no index here.
			this.CreateIndex("dbo.U_Person", "FingerPrint1", false, null);
			this.CreateIndex("dbo.U_Person", "FingerPrint2", false, null);
			this.CreateIndex("dbo.U_Person", "FingerPrint3", false, null);
			this.CreateIndex("dbo.U_Person", "FingerPrint4", false, null);
		}
	}
}
