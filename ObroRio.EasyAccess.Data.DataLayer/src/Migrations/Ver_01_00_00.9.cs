namespace ObroRio.EasyAccess.Data.DataLayer.Migrations
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.0-30225")]
    public sealed partial class Ver_01_00_00 : DbMigration, IMigrationMetadata
    {
        public override void Up()
        {
            CreateTable(
                "dbo.AspNetRoles",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Name = c.String(nullable: false, maxLength: 250),
                        ConcurrencyStamp = c.Guid(nullable: false),
                        NormalizedName = c.String(nullable: false),
                        RoleType = c.String(),
                    })
                .PrimaryKey(t => t.Id)
                .Index(t => t.Name, unique: true, name: "RoleNameIndex");
            
            CreateTable(
                "dbo.AspNetUserLogins",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        UserId = c.Int(nullable: false),
                        LoginProvider = c.String(),
                        ProviderKey = c.String(),
                    })
                .PrimaryKey(t => t.ID)
                .ForeignKey("dbo.AspNetUsers", t => t.UserId, cascadeDelete: true)
                .Index(t => t.UserId);
            
            CreateTable(
                "dbo.AspNetUsers",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        UserName = c.String(nullable: false, maxLength: 256),
                        Email = c.String(maxLength: 256),
                        EmailConfirmed = c.Boolean(nullable: false),
                        PasswordHash = c.String(),
                        SecurityStamp = c.String(),
                        PhoneNumber = c.String(maxLength: 18),
                        PhoneNumberConfirmed = c.Boolean(nullable: false),
                        TwoFactorEnabled = c.Boolean(nullable: false),
                        LockoutEndDateUtc = c.DateTime(),
                        LockoutEnabled = c.Boolean(nullable: false),
                        AccessFailedCount = c.Int(nullable: false),
                        DepartmentID = c.Int(),
                        AssignedOffered = c.Boolean(),
                        AssignedFresh = c.Boolean(),
                        Description = c.String(maxLength: 256),
                        Active = c.Boolean(nullable: false),
                        Rowversion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.FWDepartment", t => t.DepartmentID)
                .Index(t => t.UserName, unique: true, name: "UserNameIndex");
            
            CreateTable(
                "dbo.AspNetUserClaims",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        UserId = c.Int(nullable: false),
                        ClaimType = c.String(),
                        ClaimValue = c.String(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.AspNetUsers", t => t.UserId, cascadeDelete: true)
                .Index(t => t.UserId);
            
            CreateTable(
                "dbo.AspNetUserTokens",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        UserId = c.Int(nullable: false),
                        LoginProvider = c.String(maxLength: 128),
                        Name = c.String(maxLength: 128),
                        Value = c.String(),
                        CreatedOnDate = c.DateTime(nullable: false, precision: 0),
                        ExpireOnDate = c.DateTime(nullable: false, precision: 0),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.AspNetUsers", t => t.UserId, cascadeDelete: true)
                .Index(t => t.UserId);
            
            CreateTable(
                "dbo.FWDepartment",
                c => new
                    {
                        DepartmentID = c.Int(nullable: false, identity: true),
                        DepartmentName = c.String(nullable: false, maxLength: 128),
                    })
                .PrimaryKey(t => t.DepartmentID);
            
            CreateTable(
                "dbo.EasyAccess_Terminal",
                c => new
                    {
                        TerminalID = c.Int(nullable: false, identity: true),
                        IP = c.String(maxLength: 15),
                        ComputerName = c.String(),
                        Port = c.String(),
                        MACAddress = c.String(),
                        Objected = c.Boolean(nullable: false),
                        DataGotted = c.Boolean(nullable: false),
                        Voiced = c.Boolean(nullable: false),
                        DepartmentID = c.Int(nullable: false),
                        Description = c.String(maxLength: 256),
                        Active = c.Boolean(nullable: false),
                        Rowversion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                    })
                .PrimaryKey(t => t.TerminalID)
                .ForeignKey("dbo.FWDepartment", t => t.DepartmentID)
                .Index(t => t.DepartmentID);
            
            CreateTable(
                "dbo.EasyAccess_Visitor",
                c => new
                    {
                        VisitorID = c.Int(nullable: false, identity: true),
                        VisitDate = c.DateTime(nullable: false, precision: 0),
                        TerminalID = c.Int(nullable: false),
                        FlushColor = c.String(),
                        VoicedState = c.String(),
                        IDCard = c.String(),
                        Name = c.String(),
                        ICCardNo = c.String(),
                        AccessLevel = c.String(),
                        Description = c.String(maxLength: 256),
                        Active = c.Boolean(nullable: false),
                        Rowversion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                    })
                .PrimaryKey(t => t.VisitorID)
                .ForeignKey("dbo.EasyAccess_Terminal", t => t.TerminalID)
                .Index(t => t.TerminalID);
            
            CreateTable(
                "dbo.ExamineDepartment",
                c => new
                    {
                        ExamineDepartmentID = c.Int(nullable: false, identity: true),
                        ExamineRoomID = c.Int(nullable: false),
                        DepartmentID = c.Int(nullable: false),
                        DepartmentAlias = c.String(nullable: false, maxLength: 128),
                        OrderNum = c.Int(nullable: false),
                        PrintOrderNum = c.Int(nullable: false),
                        DepartmentDisPlayColor = c.Int(nullable: false),
                        Description = c.String(maxLength: 256),
                        Active = c.Boolean(nullable: false),
                        Rowversion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                    })
                .PrimaryKey(t => t.ExamineDepartmentID)
                .ForeignKey("dbo.FWDepartment", t => t.DepartmentID)
                .Index(t => t.DepartmentID);
            
            CreateTable(
                "dbo.ExamineRoom",
                c => new
                    {
                        ExamineRoomID = c.Int(nullable: false, identity: true),
                        RoomName = c.String(nullable: false, maxLength: 128),
                        GroupID = c.Int(nullable: false),
                        ControlClient = c.String(nullable: false),
                        DataClientExamineRoom = c.String(),
                        ControlBaud = c.Int(nullable: false),
                        DataBaud = c.Int(nullable: false),
                        ControlCom = c.String(),
                        DataCom = c.String(),
                        GroupName = c.String(maxLength: 40),
                        ServerIP = c.String(maxLength: 15),
                        ServerPort = c.String(nullable: false, maxLength: 12),
                        LISUrl = c.String(),
                        OrderNum = c.Int(nullable: false),
                        PrintOrderNum = c.Int(nullable: false),
                        AssignedOffer = c.Boolean(nullable: false),
                        AssignedFresh = c.Boolean(nullable: false),
                        IsReceiveWork = c.Boolean(nullable: false),
                        IsUploadManual = c.Boolean(nullable: false),
                        IsDataMaster = c.Boolean(nullable: false),
                        IsUploadLisStatus = c.Boolean(nullable: false),
                        IsWait = c.Boolean(nullable: false),
                        IsLeRuiFlushCup = c.Boolean(nullable: false),
                        IsLeRuiSample = c.Boolean(nullable: false),
                        IsLeRuiManualFlush = c.Boolean(nullable: false),
                        IsLeRuiPoweroff = c.Boolean(nullable: false),
                        DepartmentID = c.Int(),
                        ResultsOrderType = c.Int(nullable: false),
                        CheckSampleTime = c.Boolean(nullable: false),
                        State = c.Int(nullable: false),
                        Description = c.String(maxLength: 256),
                        Active = c.Boolean(nullable: false),
                        Rowversion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                    })
                .PrimaryKey(t => t.ExamineRoomID);
            
            CreateTable(
                "dbo.ExamineResult",
                c => new
                    {
                        ResultID = c.Int(nullable: false, identity: true),
                        InstrNo = c.String(nullable: false, maxLength: 50),
                        InObject = c.String(nullable: false, maxLength: 20),
                        ItemID = c.String(nullable: false, maxLength: 20),
                        OrderConfirmed = c.Boolean(nullable: false),
                        SampleNo = c.String(),
                        CupNO = c.String(),
                        IsWarning = c.Boolean(nullable: false),
                        FlagID = c.String(maxLength: 80),
                        ContinueAnalysisType = c.Int(nullable: false),
                        ReAnalysisRuleId = c.String(),
                        ReAnalysisRuleContentIdStr = c.String(),
                        IDCARD = c.String(),
                        IDCARDMD5 = c.String(),
                        RFIDCARD = c.String(),
                        RFIDCARDMD5 = c.String(),
                        HospitalNO = c.String(),
                        InPatNO = c.String(),
                        PatientName = c.String(),
                        Sex = c.String(),
                        Age = c.String(),
                        MobilePhone = c.String(),
                        DeptCode = c.String(),
                        DeptName = c.String(),
                        WardID = c.String(),
                        WardName = c.String(),
                        SickPartID = c.String(),
                        SickPartName = c.String(),
                        EmergentFlag = c.String(),
                        SickBedNO = c.String(),
                        FeeFlag = c.String(),
                        DiagCode = c.String(),
                        DiagName = c.String(),
                        DoctECode = c.String(),
                        DoctEName = c.String(),
                        SampleClass = c.String(),
                        SampleClassName = c.String(),
                        SampleStatedescStr = c.String(),
                    })
                .PrimaryKey(t => t.ResultID);
            
            CreateTable(
                "dbo.ExamineResultDetail",
                c => new
                    {
                        ResultDetailID = c.Int(nullable: false, identity: true),
                        ExamineResult_ResultID = c.Int(),
                        ExamineResult_ResultID1 = c.Int(),
                        ExamineResult_ResultID2 = c.Int(),
                        ExamineResult_ResultID3 = c.Int(),
                        ExamineResult_ResultID4 = c.Int(),
                        InstrNo = c.String(nullable: false, maxLength: 50),
                        SID = c.String(nullable: false, maxLength: 20),
                        TestResults = c.String(nullable: false, maxLength: 20),
                        TestUnit = c.String(),
                        TestResultFlag = c.String(),
                        Alarms = c.String(),
                        MachineSampleType = c.String(),
                        MachineSampleTypeCode = c.String(),
                        IsFound = c.Boolean(nullable: false),
                        TestTimePoint = c.Int(),
                        CUP_NO = c.String(),
                        Flags = c.String(),
                        AFPType = c.String(),
                        AFP = c.String(),
                        SimpleType = c.Int(),
                        Compare_AFP = c.String(),
                        Serum = c.Int(),
                        JDXNJY_Result = c.String(),
                        OldState = c.Int(),
                    })
                .PrimaryKey(t => t.ResultDetailID)
                .ForeignKey("dbo.ExamineResult", t => t.ExamineResult_ResultID)
                .ForeignKey("dbo.ExamineResult", t => t.ExamineResult_ResultID1)
                .ForeignKey("dbo.ExamineResult", t => t.ExamineResult_ResultID2)
                .ForeignKey("dbo.ExamineResult", t => t.ExamineResult_ResultID3)
                .ForeignKey("dbo.ExamineResult", t => t.ExamineResult_ResultID4)
                .Index(t => t.ExamineResult_ResultID)
                .Index(t => t.ExamineResult_ResultID1)
                .Index(t => t.ExamineResult_ResultID2)
                .Index(t => t.ExamineResult_ResultID3)
                .Index(t => t.ExamineResult_ResultID4);
            
            CreateTable(
                "dbo.FWCodes",
                c => new
                    {
                        CodeID = c.Int(nullable: false, identity: true),
                        CodeName = c.String(nullable: false, maxLength: 128),
                        CodeValue = c.Int(nullable: false),
                        CodeType = c.String(maxLength: 50),
                    })
                .PrimaryKey(t => t.CodeID);
            
            CreateTable(
                "dbo.lis_ItemsResult",
                c => new
                    {
                        itemsresultid = c.Int(nullable: false, identity: true),
                        samplecode = c.String(nullable: false, maxLength: 20),
                        itemcode = c.String(),
                        itemname = c.String(),
                        results = c.String(),
                        viewresult = c.String(),
                        resultunit = c.String(),
                        otherflag = c.String(),
                        alarms = c.String(),
                        sampleclass = c.String(),
                        checktype = c.String(),
                        cup_no = c.String(),
                        rack = c.String(),
                        position = c.String(),
                        retance1 = c.String(),
                        retance2 = c.String(),
                        jumbo = c.String(),
                        instrid = c.String(),
                        instrcode = c.String(),
                        lisid = c.String(),
                        soucesid = c.String(),
                        sampleclassname = c.String(),
                        issupplementary = c.Int(nullable: false),
                        retestcount = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.itemsresultid);
            
            CreateTable(
                "dbo.lis_SampleInfoMain",
                c => new
                    {
                        sicounm = c.String(nullable: false, maxLength: 32),
                        samplecode = c.String(),
                        symcode = c.String(),
                        samplestate = c.String(),
                        checktype = c.String(),
                        machinecode = c.String(),
                        patientname = c.String(),
                        rack = c.String(),
                        position = c.String(),
                        dilutionratio = c.String(),
                        createdate = c.DateTime(precision: 0),
                        lastmoddate = c.DateTime(precision: 0),
                        checkoperator = c.String(),
                    })
                .PrimaryKey(t => t.sicounm);
            
            CreateTable(
                "dbo.lis_SampleInfoPublicDetail",
                c => new
                    {
                        sipublicdetailid = c.Int(nullable: false, identity: true),
                        infocounm = c.String(maxLength: 32),
                        infocode = c.String(),
                        infodesc = c.String(),
                        infostate = c.String(),
                        infotype = c.String(),
                        createdate = c.DateTime(precision: 0),
                        lastmoddate = c.DateTime(precision: 0),
                        infocode2 = c.String(),
                        infocode3 = c.String(),
                        infocode4 = c.String(),
                        infocode5 = c.String(),
                        infocode6 = c.String(),
                        infocode7 = c.String(),
                        infocode8 = c.String(),
                        infocode9 = c.String(),
                        infocode10 = c.String(),
                        infodesc2 = c.String(),
                        infodesc3 = c.String(),
                        infodesc4 = c.String(),
                        infodesc5 = c.String(),
                        infodesc6 = c.String(),
                        infodesc7 = c.String(),
                        infodesc8 = c.String(),
                        infodesc9 = c.String(),
                        infodesc10 = c.String(),
                    })
                .PrimaryKey(t => t.sipublicdetailid)
                .ForeignKey("dbo.lis_SampleInfoPublicMain", t => t.infocounm)
                .Index(t => t.infocounm);
            
            CreateTable(
                "dbo.lis_SampleInfoPublicMain",
                c => new
                    {
                        sipcounm = c.String(nullable: false, maxLength: 32),
                        lisbarcode = c.String(),
                        samplecode = c.String(),
                        patientname = c.String(),
                        patientid = c.String(),
                        createdate = c.DateTime(precision: 0),
                        lastmoddate = c.DateTime(precision: 0),
                        sipoperation = c.String(),
                    })
                .PrimaryKey(t => t.sipcounm);
            
            CreateTable(
                "dbo.FWLogInfo",
                c => new
                    {
                        LogInfoID = c.Int(nullable: false, identity: true),
                        InsTime = c.DateTime(nullable: false, precision: 0),
                        OperName = c.String(),
                        OperDevice = c.String(nullable: false, maxLength: 64),
                        OperType = c.String(nullable: false, maxLength: 64),
                        OperContent = c.String(nullable: false, maxLength: 2000),
                        strLocationIP = c.String(nullable: false, maxLength: 64),
                        picLogon = c.Binary(),
                    })
                .PrimaryKey(t => t.LogInfoID);
            
            CreateTable(
                "dbo.ExamineResultTrace",
                c => new
                    {
                        ExamineTraceID = c.Int(nullable: false, identity: true),
                        ExamineResultDetailID = c.Int(nullable: false),
                        InsDate = c.DateTime(nullable: false, precision: 0),
                        Flags = c.String(),
                        AFPType = c.String(),
                        AFP = c.String(),
                        Compare_AFP = c.String(),
                        Serum = c.Int(),
                        JDXNJY_Result = c.String(),
                        OldState = c.Int(),
                    })
                .PrimaryKey(t => t.ExamineTraceID)
                .ForeignKey("dbo.ExamineResultDetail", t => t.ExamineResultDetailID, cascadeDelete: true)
                .Index(t => t.ExamineResultDetailID);
            
            CreateTable(
                "dbo.FWLogonSessionInfo",
                c => new
                    {
                        LogonSessionInfoID = c.Int(nullable: false, identity: true),
                        UserID = c.Int(nullable: false),
                        InsTime = c.DateTime(nullable: false, precision: 0),
                        strDeviceIP = c.String(nullable: false, maxLength: 64),
                        strDeviceName = c.String(nullable: false, maxLength: 256),
                        strWinUserInfo = c.String(nullable: false, maxLength: 256),
                        strAppEntryAssemblyLocation = c.String(nullable: false, maxLength: 256),
                        iProcessID = c.Int(nullable: false),
                        iThreadID = c.Int(nullable: false),
                        strIndentity = c.String(nullable: false, maxLength: 64),
                        strLogonStatus = c.String(nullable: false, maxLength: 32),
                    })
                .PrimaryKey(t => t.LogonSessionInfoID)
                .ForeignKey("dbo.AspNetUsers", t => t.UserID, cascadeDelete: true)
                .Index(t => t.UserID);
            
            CreateTable(
                "dbo.Cross_ProjLinkReflect",
                c => new
                    {
                        ResultDetailID = c.Int(nullable: false),
                        MermaidCode = c.String(maxLength: 60),
                    })
                .PrimaryKey(t => t.ResultDetailID)
                .ForeignKey("dbo.Lab_Project", t => t.ResultDetailID, cascadeDelete: true)
                .Index(t => t.ResultDetailID);
            
            CreateTable(
                "dbo.Lab_Project",
                c => new
                    {
                        ProjectID = c.Int(nullable: false),
                        MermaidCode = c.String(maxLength: 60),
                        ProjectName = c.String(maxLength: 60),
                        IsComplete = c.Boolean(nullable: false),
                        Rowversion = c.Binary(maxLength: 24, fixedLength: true, timestamp: true, storeType: "rowversion"),
                    })
                .PrimaryKey(t => t.ProjectID);
            
            CreateTable(
                "dbo.AspNetUserRoles",
                c => new
                    {
                        UserId = c.Int(nullable: false),
                        RoleId = c.Int(nullable: false),
                        PrivilegeValue = c.Int(),
                    })
                .PrimaryKey(t => new { t.UserId, t.RoleId })
                .ForeignKey("dbo.AspNetRoles", t => t.RoleId, cascadeDelete: true)
                .ForeignKey("dbo.AspNetUsers", t => t.UserId, cascadeDelete: true)
                .Index(t => t.UserId)
                .Index(t => t.RoleId);
            
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.lis_SampleInfoPublicDetail", "infocounm", "dbo.lis_SampleInfoPublicMain");
            DropForeignKey("dbo.AspNetUserRoles", "UserId", "dbo.AspNetUsers");
            DropForeignKey("dbo.AspNetUserRoles", "RoleId", "dbo.AspNetRoles");
            DropForeignKey("dbo.Cross_ProjLinkReflect", "ResultDetailID", "dbo.Lab_Project");
            DropForeignKey("dbo.FWLogonSessionInfo", "UserID", "dbo.AspNetUsers");
            DropForeignKey("dbo.ExamineResultTrace", "ExamineResultDetailID", "dbo.ExamineResultDetail");
            DropForeignKey("dbo.ExamineResultDetail", "ExamineResult_ResultID4", "dbo.ExamineResult");
            DropForeignKey("dbo.ExamineResultDetail", "ExamineResult_ResultID3", "dbo.ExamineResult");
            DropForeignKey("dbo.ExamineResultDetail", "ExamineResult_ResultID2", "dbo.ExamineResult");
            DropForeignKey("dbo.ExamineResultDetail", "ExamineResult_ResultID1", "dbo.ExamineResult");
            DropForeignKey("dbo.ExamineResultDetail", "ExamineResult_ResultID", "dbo.ExamineResult");
            DropForeignKey("dbo.ExamineDepartment", "DepartmentID", "dbo.FWDepartment");
            DropForeignKey("dbo.AspNetUserTokens", "UserId", "dbo.AspNetUsers");
            DropForeignKey("dbo.AspNetUserClaims", "UserId", "dbo.AspNetUsers");
            DropForeignKey("dbo.AspNetUsers", "DepartmentID", "dbo.FWDepartment");
            DropForeignKey("dbo.EasyAccess_Visitor", "TerminalID", "dbo.EasyAccess_Terminal");
            DropForeignKey("dbo.EasyAccess_Terminal", "DepartmentID", "dbo.FWDepartment");
            DropForeignKey("dbo.AspNetUserLogins", "UserId", "dbo.AspNetUsers");
            DropIndex("dbo.AspNetUserRoles", new[] { "RoleId" });
            DropIndex("dbo.AspNetUserRoles", new[] { "UserId" });
            DropIndex("dbo.Cross_ProjLinkReflect", new[] { "ResultDetailID" });
            DropIndex("dbo.FWLogonSessionInfo", new[] { "UserID" });
            DropIndex("dbo.ExamineResultTrace", new[] { "ExamineResultDetailID" });
            DropIndex("dbo.lis_SampleInfoPublicDetail", new[] { "infocounm" });
            DropIndex("dbo.ExamineResultDetail", new[] { "ExamineResult_ResultID4" });
            DropIndex("dbo.ExamineResultDetail", new[] { "ExamineResult_ResultID3" });
            DropIndex("dbo.ExamineResultDetail", new[] { "ExamineResult_ResultID2" });
            DropIndex("dbo.ExamineResultDetail", new[] { "ExamineResult_ResultID1" });
            DropIndex("dbo.ExamineResultDetail", new[] { "ExamineResult_ResultID" });
            DropIndex("dbo.ExamineDepartment", new[] { "DepartmentID" });
            DropIndex("dbo.AspNetUserTokens", new[] { "UserId" });
            DropIndex("dbo.AspNetUserClaims", new[] { "UserId" });
            DropIndex("dbo.EasyAccess_Visitor", new[] { "TerminalID" });
            DropIndex("dbo.EasyAccess_Terminal", new[] { "DepartmentID" });
            DropIndex("dbo.AspNetUsers", "UserNameIndex");
            DropIndex("dbo.AspNetUserLogins", new[] { "UserId" });
            DropIndex("dbo.AspNetRoles", "RoleNameIndex");
            DropTable("dbo.AspNetUserRoles");
            DropTable("dbo.Lab_Project");
            DropTable("dbo.Cross_ProjLinkReflect");
            DropTable("dbo.FWLogonSessionInfo");
            DropTable("dbo.ExamineResultTrace");
            DropTable("dbo.FWLogInfo");
            DropTable("dbo.lis_SampleInfoPublicMain");
            DropTable("dbo.lis_SampleInfoPublicDetail");
            DropTable("dbo.lis_SampleInfoMain");
            DropTable("dbo.lis_ItemsResult");
            DropTable("dbo.FWCodes");
            DropTable("dbo.ExamineResultDetail");
            DropTable("dbo.ExamineResult");
            DropTable("dbo.ExamineRoom");
            DropTable("dbo.ExamineDepartment");
            DropTable("dbo.EasyAccess_Visitor");
            DropTable("dbo.EasyAccess_Terminal");
            DropTable("dbo.FWDepartment");
            DropTable("dbo.AspNetUserTokens");
            DropTable("dbo.AspNetUserClaims");
            DropTable("dbo.AspNetUsers");
            DropTable("dbo.AspNetUserLogins");
            DropTable("dbo.AspNetRoles");
        }
    }
}
