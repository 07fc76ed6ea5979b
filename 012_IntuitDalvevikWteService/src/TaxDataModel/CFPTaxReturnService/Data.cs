using System.CodeDom.Compiler;
using System.Xml.Serialization;
using System;
using System.Xml.Schema;


namespace Intuit.Dalvevik.Wte.Service.TaxDataModel.CFPTaxReturnService {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfp.intuit.com/service/taxreturn/types")]
    public enum AppId {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Intuit.cg.dataplatform")]
        Intuitcgdataplatform,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("intuit.cg.efs.efe")]
        intuitcgefsefe,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("intuit.cg.dataservices")]
        intuitcgdataservices,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Intuit.cg.pf.mint")]
        Intuitcgpfmint,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Intuit.dalvevik.tto.platform")]
        Intuitctgttoplatform,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Intuit.dalvevik.ido")]
        Intuitctgido,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Intuit.dalvevik.instantreturn.iphoneapp")]
        Intuitctginstantreturniphoneapp,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Intuit.dalvevik.instantreturn.androidapp")]
        Intuitctginstantreturnandroidapp,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Intuit.cg.cid.service")]
        Intuitcgcidservice,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Intuit.cg.nue")]
        Intuitcgnue,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Intuit.cg.ttn.platform")]
        Intuitcgttnplatform,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Intuit.cg.ttn.ipad")]
        Intuitcgttnipad,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Intuit.cg.ttn.mac")]
        Intuitcgttnmac,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Intuit.cg.ttn.mas")]
        Intuitcgttnmas,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Intuit.cg.ttn.win")]
        Intuitcgttnwin,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Intuit.iit.wcg.platform ")]
        Intuitiitwcgplatform,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Intuit.wcg.turbotax.csr")]
        Intuitwcgturbotaxcsr,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Intuit.cg.turbotax.salesforce")]
        Intuitcgturbotaxsalesforce,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Intuit.cg.myturbotax")]
        Intuitcgmyturbotax,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Intuit.cg.cfp.opstool")]
        Intuitcgcfpopstool,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Intuit.gbd.cfp.sp")]
        Intuitgbdcfpsp,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Intuit.cg.quadf")]
        Intuitcgquadf,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Intuit.cg.tto.batch")]
        Intuitcgttobatch,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Intuit.cg.cfp.sp")]
        Intuitcgcfpsp,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Intuit.cg.cfp.test")]
        Intuitcgcfptest,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Intuit.apd.difm")]
        Intuitapddifm,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Intuit.gbd.tax.phoenix")]
        Intuitgbdtaxphoenix,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Intuit.cg.care.ttss")]
        Intuitcgcarettss,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Intuit.tax.dalvevik.taxdocument.testapp")]
        Intuittaxctgtaxdocumenttestapp,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Intuit.cg.turbotaxhealth")]
        Intuitcgturbotaxhealth,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Intuit.cto.iam.ius")]
        Intuitctoiamius,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Intuit.platform.discovery.moneyfinder")]
        Intuitplatformdiscoverymoneyfinder,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Intuit.tax.ctgdiscovery-unleash.experiments")]
        Intuittaxctgdiscoveryunleashexperiments,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Intuit.tax.interviewservice.interviewservice")]
        Intuittaxinterviewserviceinterviewservice,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Intuit.cg.ttu.ios")]
        Intuitcgttuios,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Intuit.cg.ttu.android")]
        Intuitcgttuandroid,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Intuit.tax.taxesaredoneexperiment.tadexperiment")]
        Intuittaxtaxesaredoneexperimenttadexperiment,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfp.intuit.com/service/taxreturn/types")]
    public enum AppSku {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("0")]
        Item0,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("1")]
        Item1,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("2")]
        Item2,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("4")]
        Item4,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("8")]
        Item8,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("16")]
        Item16,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("32")]
        Item32,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("64")]
        Item64,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("512")]
        Item512,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("801")]
        Item801,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("802")]
        Item802,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("2048")]
        Item2048,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("4096")]
        Item4096,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("8192")]
        Item8192,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("16384")]
        Item16384,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfp.intuit.com/service/taxreturn/types")]
    public enum DocumentSaveType {
        
        /// <remarks/>
        userEdit,
        
        /// <remarks/>
        eFile,
        
        /// <remarks/>
        printForFiling,
        
        /// <remarks/>
        endSession,
        
        /// <remarks/>
        safetySave,
        
        /// <remarks/>
        batchUpdate,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfp.intuit.com/service/taxreturn/types")]
    public enum FormSetId {
        
        /// <remarks/>
        US1040PER,
        
        /// <remarks/>
        FDWPER,
        
        /// <remarks/>
        US1065,
        
        /// <remarks/>
        US1120S,
        
        /// <remarks/>
        US1120,
        
        /// <remarks/>
        US1041,
        
        /// <remarks/>
        US1240PER,
        
        /// <remarks/>
        US1040PRO,
        
        /// <remarks/>
        US990,
        
        /// <remarks/>
        USFDD,
        
        /// <remarks/>
        undefined,
        
        /// <remarks/>
        ALCORP,
        
        /// <remarks/>
        ALP,
        
        /// <remarks/>
        ALSCORP,
        
        /// <remarks/>
        ARC,
        
        /// <remarks/>
        ARP,
        
        /// <remarks/>
        ARS,
        
        /// <remarks/>
        AZC,
        
        /// <remarks/>
        AZF,
        
        /// <remarks/>
        AZP,
        
        /// <remarks/>
        AZS,
        
        /// <remarks/>
        CA100,
        
        /// <remarks/>
        CA100S,
        
        /// <remarks/>
        CA541,
        
        /// <remarks/>
        CA565,
        
        /// <remarks/>
        CA568,
        
        /// <remarks/>
        COC112,
        
        /// <remarks/>
        COF,
        
        /// <remarks/>
        COI,
        
        /// <remarks/>
        COP,
        
        /// <remarks/>
        CT1065,
        
        /// <remarks/>
        CT1120,
        
        /// <remarks/>
        CT1120S,
        
        /// <remarks/>
        CTF,
        
        /// <remarks/>
        DCC,
        
        /// <remarks/>
        DEC,
        
        /// <remarks/>
        DEI,
        
        /// <remarks/>
        DR601C,
        
        /// <remarks/>
        FCOS,
        
        /// <remarks/>
        FL1065,
        
        /// <remarks/>
        FL1120,
        
        /// <remarks/>
        GA600,
        
        /// <remarks/>
        GA600S,
        
        /// <remarks/>
        GA700,
        
        /// <remarks/>
        GAF,
        
        /// <remarks/>
        HIC,
        
        /// <remarks/>
        HIP,
        
        /// <remarks/>
        HIS,
        
        /// <remarks/>
        IAC,
        
        /// <remarks/>
        IAF,
        
        /// <remarks/>
        IAI,
        
        /// <remarks/>
        IAP,
        
        /// <remarks/>
        IAS,
        
        /// <remarks/>
        IL1041,
        
        /// <remarks/>
        IL1120S,
        
        /// <remarks/>
        ILC1120,
        
        /// <remarks/>
        ILP1065,
        
        /// <remarks/>
        INC,
        
        /// <remarks/>
        INP,
        
        /// <remarks/>
        INS,
        
        /// <remarks/>
        KS120,
        
        /// <remarks/>
        KS120S,
        
        /// <remarks/>
        KSP,
        
        /// <remarks/>
        KY720,
        
        /// <remarks/>
        KYP,
        
        /// <remarks/>
        KYS,
        
        /// <remarks/>
        LA620,
        
        /// <remarks/>
        LAP1065,
        
        /// <remarks/>
        MA355A,
        
        /// <remarks/>
        MAF,
        
        /// <remarks/>
        MAP,
        
        /// <remarks/>
        MAS,
        
        /// <remarks/>
        MD500,
        
        /// <remarks/>
        MDF,
        
        /// <remarks/>
        MDP,
        
        /// <remarks/>
        MDS,
        
        /// <remarks/>
        MIF,
        
        /// <remarks/>
        MISBT,
        
        /// <remarks/>
        MNC,
        
        /// <remarks/>
        MNP,
        
        /// <remarks/>
        MNS,
        
        /// <remarks/>
        MO1120,
        
        /// <remarks/>
        MO1120S,
        
        /// <remarks/>
        MOF,
        
        /// <remarks/>
        MOI,
        
        /// <remarks/>
        MOP,
        
        /// <remarks/>
        MSC,
        
        /// <remarks/>
        MSI,
        
        /// <remarks/>
        MSP,
        
        /// <remarks/>
        MSS,
        
        /// <remarks/>
        NCC,
        
        /// <remarks/>
        NCP,
        
        /// <remarks/>
        NCS,
        
        /// <remarks/>
        NEC,
        
        /// <remarks/>
        NEP,
        
        /// <remarks/>
        NES,
        
        /// <remarks/>
        NHC,
        
        /// <remarks/>
        NHP,
        
        /// <remarks/>
        NJCORP,
        
        /// <remarks/>
        NJF,
        
        /// <remarks/>
        NJPART,
        
        /// <remarks/>
        NJSCORP,
        
        /// <remarks/>
        NMC,
        
        /// <remarks/>
        NMP,
        
        /// <remarks/>
        NMS,
        
        /// <remarks/>
        NYCP204,
        
        /// <remarks/>
        NYCT3,
        
        /// <remarks/>
        NYF,
        
        /// <remarks/>
        NYP,
        
        /// <remarks/>
        NYS,
        
        /// <remarks/>
        OH1120S,
        
        /// <remarks/>
        OH120,
        
        /// <remarks/>
        OHI,
        
        /// <remarks/>
        OKC,
        
        /// <remarks/>
        OKF,
        
        /// <remarks/>
        OKP,
        
        /// <remarks/>
        OKS,
        
        /// <remarks/>
        ORC,
        
        /// <remarks/>
        ORP,
        
        /// <remarks/>
        ORS,
        
        /// <remarks/>
        PA101,
        
        /// <remarks/>
        PA20S,
        
        /// <remarks/>
        PA65,
        
        /// <remarks/>
        PAF,
        
        /// <remarks/>
        RIC,
        
        /// <remarks/>
        RIS,
        
        /// <remarks/>
        SC1120,
        
        /// <remarks/>
        SCP,
        
        /// <remarks/>
        SCS,
        
        /// <remarks/>
        TNO,
        
        /// <remarks/>
        TXC,
        
        /// <remarks/>
        UTC,
        
        /// <remarks/>
        UTP,
        
        /// <remarks/>
        UTS,
        
        /// <remarks/>
        VAC,
        
        /// <remarks/>
        VAF,
        
        /// <remarks/>
        VAP,
        
        /// <remarks/>
        VAS500S,
        
        /// <remarks/>
        WIC,
        
        /// <remarks/>
        WIF,
        
        /// <remarks/>
        WIO,
        
        /// <remarks/>
        WIP,
        
        /// <remarks/>
        WIS,
        
        /// <remarks/>
        YCC3L,
        
        /// <remarks/>
        YCS,
        
        /// <remarks/>
        ZAL,
        
        /// <remarks/>
        ZAR,
        
        /// <remarks/>
        ZAZ,
        
        /// <remarks/>
        ZCA,
        
        /// <remarks/>
        ZCT,
        
        /// <remarks/>
        ZDC,
        
        /// <remarks/>
        ZFL,
        
        /// <remarks/>
        ZGA,
        
        /// <remarks/>
        ZHI,
        
        /// <remarks/>
        ZID,
        
        /// <remarks/>
        ZIL,
        
        /// <remarks/>
        ZIN,
        
        /// <remarks/>
        ZKS,
        
        /// <remarks/>
        ZKY,
        
        /// <remarks/>
        ZLA,
        
        /// <remarks/>
        ZMA,
        
        /// <remarks/>
        ZMD,
        
        /// <remarks/>
        ZME,
        
        /// <remarks/>
        ZMI,
        
        /// <remarks/>
        ZMN,
        
        /// <remarks/>
        ZMT,
        
        /// <remarks/>
        ZNC,
        
        /// <remarks/>
        ZND,
        
        /// <remarks/>
        ZNE,
        
        /// <remarks/>
        ZNH,
        
        /// <remarks/>
        ZNJ,
        
        /// <remarks/>
        ZNM,
        
        /// <remarks/>
        ZNY,
        
        /// <remarks/>
        ZOK,
        
        /// <remarks/>
        ZOR,
        
        /// <remarks/>
        ZPA,
        
        /// <remarks/>
        ZRI,
        
        /// <remarks/>
        ZSC,
        
        /// <remarks/>
        ZTN,
        
        /// <remarks/>
        ZUT,
        
        /// <remarks/>
        ZVA,
        
        /// <remarks/>
        ZVT,
        
        /// <remarks/>
        ZWI,
        
        /// <remarks/>
        ZWV,
        
        /// <remarks/>
        ACAIndividual,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("urn:CA:T1")]
        urnCAT1,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("urn:CA:MRQ")]
        urnCAMRQ,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("urn:CA:FX")]
        urnCAFX,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("urn:CA:T2")]
        urnCAT2,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfp.intuit.com/service/taxreturn/types")]
    public enum FormatEnum {
        
        /// <remarks/>
        taxml,
        
        /// <remarks/>
        formml,
        
        /// <remarks/>
        pdf,
        
        /// <remarks/>
        ceml,
        
        /// <remarks/>
        tcml,
        
        /// <remarks/>
        xml,
        
        /// <remarks/>
        bin,
    }
}
