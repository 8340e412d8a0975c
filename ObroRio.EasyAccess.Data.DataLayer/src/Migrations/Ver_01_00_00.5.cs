/*
 * Builds the database schema for this migration step. Up creates seventeen tables, fifteen in the
 * ebank schema and two in econf, each with a single-column primary key and no foreign keys,
 * indexes or seed rows. The class is partial: the designer half supplies the migration Id and the
 * Target model snapshot read from resources. Entity Framework Migrations records that Id in its
 * history table and compares the snapshot against the next model. Up's calls only queue
 * operations, which the migrator turns into SQL afterward, so the order here is the order of the
 * CREATE TABLE statements.
 */
namespace ObroRio.EasyAccess.Data.DataLayer.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class Ver_01_00_00 : DbMigration
    {
        /// <summary>
        /// No table is tied to another by a constraint, so the CreateTable calls can be reordered
        /// or split without breaking the generated script.
        /// </summary>
        public override void Up()
        {
            // The identity key is generated by the database, so inserts leave CUserGrISN out.
            // OperatorISN is a rowversion column that SQL Server rewrites on every insert and
            // update. Marking it timestamp makes it the model's concurrency token, so an update
            // carrying a stale value matches zero rows. The same column shape recurs in most
            // tables below.
            CreateTable(
                "ebank.UGrUserTb",
                c => new
                    {
                        CUserGrISN = c.Int(nullable: false, identity: true),
                        CUserGrName = c.String(nullable: false, maxLength: 64),
                        CUserGrFName = c.String(maxLength: 64),
                        OperatorISN = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                    })
                .PrimaryKey(t => t.CUserGrISN);
            
            // RefUserGrISN and Source are plain non-null int columns that the database does not
            // check against ebank.UGrUserTb or ebank.RefSourceTb, so any integer is accepted.
            // Description has no maxLength and becomes nvarchar(max). LatestAccessDate is a
            // nullable int, not a date type.
            CreateTable(
                "ebank.UserInfo",
                c => new
                    {
                        UserISN = c.Int(nullable: false, identity: true),
                        LatestAccessDate = c.Int(),
                        OperatorISN = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        Description = c.String(),
                        Source = c.Int(nullable: false),
                        Status = c.String(maxLength: 10),
                        RefUserGrISN = c.Int(nullable: false),
                        ENMU = c.String(maxLength: 128),
                    })
                .PrimaryKey(t => t.UserISN);
            
            // Reference tables keyed by Code have no identity, so every row must be inserted with
            // an explicit code. Inserting a code that already exists, such as 1 twice, fails on
            // the primary key.
            CreateTable(
                "ebank.RefSourceTb",
                c => new
                    {
                        Code = c.Int(nullable: false),
                        Title = c.String(nullable: false, maxLength: 128),
                    })
                .PrimaryKey(t => t.Code);
            
            CreateTable(
                "ebank.RefStatusTb",
                c => new
                    {
                        Code = c.Int(nullable: false),
                        Title = c.String(nullable: false, maxLength: 128),
                    })
                .PrimaryKey(t => t.Code);
            
            // Same shape as the other code and title reference tables: the key is supplied by the
            // caller and the title is required.
            CreateTable(
                "ebank.RefConnectTypeTb",
                c => new
                    {
                        Code = c.Int(nullable: false),
                        Title = c.String(nullable: false, maxLength: 128),
                    })
                .PrimaryKey(t => t.Code);
            
            // Only FirstName and LastName are required; the other contact and address fields are
            // nullable but capped. A 25-character MobilePhone exceeds nvarchar(24), so SQL Server
            // rejects the insert rather than cutting the value.
            CreateTable(
                "ebank.CustomerInfo",
                c => new
                    {
                        CustomerISN = c.Int(nullable: false, identity: true),
                        CustomerCode = c.String(maxLength: 64),
                        FirstName = c.String(nullable: false, maxLength: 64),
                        LastName = c.String(nullable: false, maxLength: 64),
                        CompanyName = c.String(maxLength: 128),
                        MobilePhone = c.String(maxLength: 24),
                        TelNumber = c.String(maxLength: 24),
                        FaxNumber = c.String(maxLength: 24),
                        PostalCode = c.String(maxLength: 24),
                        NationalCode = c.String(maxLength: 30),
                        EconomicCode = c.String(maxLength: 30),
                        Email = c.String(maxLength: 128),
                        WebSite = c.String(maxLength: 128),
                        CompanyLogo = c.String(maxLength: 128),
                        Country = c.String(maxLength: 128),
                        PersonalLogo = c.String(maxLength: 32),
                        Address = c.String(maxLength: 128),
                        City = c.String(maxLength: 128),
                        Province = c.String(maxLength: 128),
                        AccessTime = c.Int(),
                        BadUserAccessCount = c.Int(),
                        OperatorISN = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                    })
                .PrimaryKey(t => t.CustomerISN);
            
            // ServiceISN is a required string of up to 128 characters, not an int key.
            CreateTable(
                "ebank.SignedContract",
                c => new
                    {
                        SignedContractISN = c.Int(nullable: false, identity: true),
                        ServiceISN = c.String(nullable: false, maxLength: 128),
                        Description = c.String(maxLength: 500),
                        OperatorISN = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                    })
                .PrimaryKey(t => t.SignedContractISN);
            
            // Unlike the code-keyed reference tables, this one uses an identity key. Nothing makes
            // IPCode unique, so the same address can appear in several rows with different State
            // values.
            CreateTable(
                "ebank.RefBlackList",
                c => new
                    {
                        RefBlackListISN = c.Int(nullable: false, identity: true),
                        IPCode = c.String(nullable: false, maxLength: 64),
                        Description = c.String(maxLength: 256),
                        State = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.RefBlackListISN);
            
            // WhiteListCustomerISN has no identity, so the caller supplies the key. IP and
            // Description are nullable image columns that hold raw bytes, so they map to byte
            // arrays rather than strings.
            CreateTable(
                "ebank.WhiteListCustomer",
                c => new
                    {
                        WhiteListCustomerISN = c.Int(nullable: false),
                        OperatorISN = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        IP = c.Binary(storeType: "image"),
                        Description = c.Binary(storeType: "image"),
                    })
                .PrimaryKey(t => t.WhiteListCustomerISN);
            
            // This table has no rowversion column, so conflicting updates to a group are not
            // detected through a row version.
            CreateTable(
                "ebank.TransactionLimitGrTb",
                c => new
                    {
                        TransactionLimitGrISN = c.Int(nullable: false, identity: true),
                        TransactionLimitGrName = c.String(nullable: false, maxLength: 64),
                        TransactionLimitGrFName = c.String(maxLength: 64),
                    })
                .PrimaryKey(t => t.TransactionLimitGrISN);
            
            // Lives in the econf schema. InspectDate is a real datetime, while OperatorInfo and
            // OperatorDate are required ints.
            CreateTable(
                "econf.InspectLog",
                c => new
                    {
                        InspectLogISN = c.Int(nullable: false, identity: true),
                        InspectDate = c.DateTime(nullable: false),
                        Description = c.String(),
                        OperatorInfo = c.Int(nullable: false),
                        OperatorDate = c.Int(nullable: false),
                        OperatorISN = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                    })
                .PrimaryKey(t => t.InspectLogISN);
            
            // SignedContractISN and InspectorISN are plain required ints with no constraint to
            // ebank.SignedContract, so the database keeps no link between an inspection and its
            // contract.
            CreateTable(
                "econf.InspectContract",
                c => new
                    {
                        InspectContractISN = c.Int(nullable: false, identity: true),
                        SignedContractISN = c.Int(nullable: false),
                        InspectorISN = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.InspectContractISN);
            
            // CustomerISN and ProductConfigISN are required ints that the database does not check
            // against ebank.CustomerInfo or any product table.
            CreateTable(
                "ebank.CustomerServiceTb",
                c => new
                    {
                        CustomerServiceISN = c.Int(nullable: false, identity: true),
                        CustomerISN = c.Int(nullable: false),
                        ProductConfigISN = c.Int(nullable: false),
                        ConnectType = c.String(nullable: false, maxLength: 64),
                        Description = c.String(maxLength: 500),
                        OperatorISN = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                    })
                .PrimaryKey(t => t.CustomerServiceISN);
            
            // Codes are supplied by the caller, as in the other reference tables.
            CreateTable(
                "ebank.RefServiceTb",
                c => new
                    {
                        Code = c.Int(nullable: false),
                        Title = c.String(nullable: false, maxLength: 128),
                    })
                .PrimaryKey(t => t.Code);
            
            CreateTable(
                "ebank.RefProductTb",
                c => new
                    {
                        Code = c.Int(nullable: false),
                        Title = c.String(nullable: false, maxLength: 128),
                    })
                .PrimaryKey(t => t.Code);
            
            // Every int column here is non-null, so a row needs a value for each, including
            // OwnerBranchISN and OwnerCustomerISN. ExceptionMessage and StackTrace have no
            // maxLength and become nvarchar(max), so long traces fit, while the capped text fields
            // reject longer input.
            CreateTable(
                "ebank.BankSearchLogTb",
                c => new
                    {
                        BankLogISN = c.Int(nullable: false, identity: true),
                        CUserGrISN = c.Int(nullable: false),
                        CUserISN = c.Int(nullable: false),
                        FoundedDate = c.Int(nullable: false),
                        OwnerBranchName = c.String(maxLength: 64),
                        OwnerBranchISN = c.Int(nullable: false),
                        OwnerUserName = c.String(maxLength: 64),
                        OwnerCustomerISN = c.Int(nullable: false),
                        HostIP = c.String(maxLength: 64),
                        WEBFunctionName = c.String(maxLength: 128),
                        Description = c.String(maxLength: 500),
                        RunTime = c.Int(nullable: false),
                        RunDate = c.Int(nullable: false),
                        WCFServiceName = c.String(maxLength: 128),
                        WCFMethodName = c.String(maxLength: 128),
                        Parameter = c.String(maxLength: 128),
                        InputParameter = c.String(maxLength: 128),
                        OutPutLength = c.Int(nullable: false),
                        OutPut = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                        ExceptionMessage = c.String(),
                        StackTrace = c.String(),
                    })
                .PrimaryKey(t => t.BankLogISN);
            
            // ISN is the identity key. UserISN is stored as a required string of up to 64
            // characters, not as an int like UserInfo.UserISN.
            CreateTable(
                "ebank.PasswordRecoveryTb",
                c => new
                    {
                        ISN = c.Int(nullable: false, identity: true),
                        UserISN = c.String(nullable: false, maxLength: 64),
                        Description = c.DateTime(nullable: false, precision: 0),
                        OperatorISN = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                    })
                .PrimaryKey(t => t.ISN);
            
        }
    }
}
