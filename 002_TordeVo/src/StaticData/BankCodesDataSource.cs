/*
 * Builds an in-memory table of bank code and name pairs each time the class is created, with
 * nothing read from outside. Every entry is added in the constructor, and callers read or change
 * the table through the BankCodes list. The list keeps the order in which the pairs were added,
 * and it accepts repeated codes. The first group of entries follows no numeric order, while the
 * long run that starts at code 007 goes up in ascending order.
 */
using System.Collections.Generic;

namespace TordeVo.StaticData
{
    /// <summary>
    /// Each instance builds its own list, so changes made through one instance do not show up in
    /// another, and creating many instances repeats all of the work.
    /// </summary>
    public class BankCodesDataSource
    {
        /// <summary>
        /// Both the setter and the list are public and can change, so a caller can add, remove or
        /// replace entries, or set the property to null after construction; code that reads it
        /// cannot assume the table built below is still there.
        /// </summary>
        public List<BankCode> BankCodes { get; set; }

        /// <summary>
        /// All of the data is set up here, in 225 Add calls, so the list holds 225 entries right
        /// after construction unless a caller later changes it.
        /// </summary>
        public BankCodesDataSource()
        {
            // The list must exist before the Add calls, because the property has no initial value
            // and the first Add would fail on null.
            BankCodes = new List<BankCode>();

            // Each pair passes the code first and the name second. Codes are three-character
            // strings padded with zeros, so "001" keeps its leading zeros; stored as a number it
            // would become 1 and no longer match a three-character code typed or shown elsewhere.
            // Lookups should compare the code as a string.
            BankCodes.Add(new BankCode("001", "BANCO DO BRASIL S.A."));
            BankCodes.Add(new BankCode("237", "BANCO BRADESCO S.A."));
            BankCodes.Add(new BankCode("341", "BANCO ITAÚ S.A."));
            BankCodes.Add(new BankCode("356", "BANCO ABN AMRO REAL S.A."));
            BankCodes.Add(new BankCode("409", "UNIBANCO-UNIAO DE BANCOS BRASILEIROS S.A."));
            // This group does not follow numeric order: it goes from 001 to 237, 341, 356 and 409,
            // then back down to 041. Any search that assumes the whole list is sorted, such as a
            // binary search, gives wrong answers unless the list is sorted first.
            BankCodes.Add(new BankCode("041", "BANCO DO ESTADO DO RIO GRANDE DO SUL S.A."));
            BankCodes.Add(new BankCode("104", "CAIXA ECONOMICA FEDERAL"));
            BankCodes.Add(new BankCode("033", "BANCO SANTANDER BANESPA S.A."));
            BankCodes.Add(new BankCode("399", "HSBC BANK BRASIL S.A. - BANCO MULTIPLO"));
            BankCodes.Add(new BankCode("151", "BANCO NOSSA CAIXA S.A."));
            BankCodes.Add(new BankCode("027", "BANCO DO ESTADO DE SANTA CATARINA S.A."));
            BankCodes.Add(new BankCode("389", "BANCO MERCANTIL DO BRASIL S.A."));
            BankCodes.Add(new BankCode("004", "BANCO DO NORDESTE DO BRASIL S.A."));
            BankCodes.Add(new BankCode("021", "BANESTES S.A. BANCO DO ESTADO DO ESPIRITO SANTO"));
            BankCodes.Add(new BankCode("745", "BANCO CITIBANK S.A."));
            BankCodes.Add(new BankCode("422", "BANCO SAFRA S.A."));
            BankCodes.Add(new BankCode("003", "BANCO DA AMAZONIA S.A."));
            BankCodes.Add(new BankCode("047", "BANCO DO ESTADO DE SERGIPE S.A."));
            BankCodes.Add(new BankCode("070", "BRB - BANCO DE BRASILIA S.A."));
            BankCodes.Add(new BankCode("655", "BANCO VOTORANTIM S.A."));
            BankCodes.Add(new BankCode("208", "BANCO UBS PACTUAL S.A."));
            BankCodes.Add(new BankCode("107", "BANCO BBM S/A"));
            BankCodes.Add(new BankCode("025", "BANCO ALFA S.A."));
            BankCodes.Add(new BankCode("263", "BANCO CACIQUE S.A."));
            BankCodes.Add(new BankCode("229", "BANCO CRUZEIRO DO SUL S.A."));
            BankCodes.Add(new BankCode("252", "BANCO FININVEST S.A."));
            BankCodes.Add(new BankCode("063", "BANCO IBI S.A. - BANCO MÚLTIPLO"));
            BankCodes.Add(new BankCode("479", "BANCO ITAUBANK S.A."));
            BankCodes.Add(new BankCode("623", "BANCO PANAMERICANO S.A."));
            BankCodes.Add(new BankCode("633", "BANCO RENDIMENTO S.A."));
            BankCodes.Add(new BankCode("749", "BANCO SIMPLES S.A."));
            BankCodes.Add(new BankCode("215", "BANCO COMERCIAL E DE INVESTIMENTO SUDAMERIS S.A."));
            // The same code and name pair is added again further down. List does not reject
            // repeats, so the list holds two equal entries, and a picker bound straight to it
            // shows both.
            BankCodes.Add(new BankCode("756", "BANCO COOPERATIVO DO BRASIL S.A. - (BANCOOB - SICOOB)"));
            BankCodes.Add(new BankCode("748", "BANCO COOPERATIVO SICREDI S.A."));
            BankCodes.Add(new BankCode("065", "BANCO LEMON S.A."));
            BankCodes.Add(new BankCode("069", "BPN BRASIL BANCO MÚLTIPLO S.A."));
            BankCodes.Add(new BankCode("719", "Banco Internacional do Funchal (Brasil) S.A."));
            BankCodes.Add(new BankCode("318", "BANCO BMG S A"));
            // Code 037 is added again later with a different name. A lookup that stops at the
            // first match returns this entry, and one that collects every match returns two.
            BankCodes.Add(new BankCode("037", "BANCO DO ESTADO DO PARÁ S/A."));
            // Code 136 also appears twice with different names. Since entries are searched in the
            // order they were added, this earlier entry wins whenever only the first match is
            // taken.
            BankCodes.Add(new BankCode("136", "CONFEDERACAO NACIONAL DAS COOPERATIVAS CENTRAIS UNICREDS"));
            BankCodes.Add(new BankCode("077", "BANCO INTER"));
            BankCodes.Add(new BankCode("136", "Banco Unicred"));
            BankCodes.Add(new BankCode("037", "Banco Banpará"));
            BankCodes.Add(new BankCode("756", "BANCO COOPERATIVO DO BRASIL S.A. - (BANCOOB - SICOOB)"));
            BankCodes.Add(new BankCode("212", "BANCO ORIGINAL"));
            BankCodes.Add(new BankCode("085", "CECRED-COOPERATIVA CENTRAL DE CREDITO URBANO"));
            BankCodes.Add(new BankCode("735", "NEON PAGAMENTOS S.A"));
            // From here to the end, the codes rise in strict ascending order. Adding a new entry
            // in its numeric place keeps this run sorted, which makes it easy to check whether a
            // code is already listed.
            BankCodes.Add(new BankCode("007", "BNDES"));
            BankCodes.Add(new BankCode("010", "CREDICOAMO"));
            BankCodes.Add(new BankCode("011", "C.SUISSE HEDGING-GRIFFO CV S/A"));
            BankCodes.Add(new BankCode("012", "BANCO INBURSA"));
            BankCodes.Add(new BankCode("014", "NATIXIS BRASIL S.A. BM"));
            BankCodes.Add(new BankCode("015", "UBS BRASIL CCTVM S.A."));
            BankCodes.Add(new BankCode("016", "CCM DESP TRÃNS SC E RS"));
            BankCodes.Add(new BankCode("017", "BNY MELLON BCO S.A."));
            BankCodes.Add(new BankCode("018", "BCO TRICURY S.A."));
            BankCodes.Add(new BankCode("024", "BCO BANDEPE S.A."));
            BankCodes.Add(new BankCode("029", "BANCO ITAÚ CONSIGNADO S.A."));
            BankCodes.Add(new BankCode("036", "BCO BBI S.A."));
            BankCodes.Add(new BankCode("040", "BCO CARGILL S.A."));
            BankCodes.Add(new BankCode("060", "CONFIDENCE CC S.A."));
            BankCodes.Add(new BankCode("062", "HIPERCARD BM S.A."));
            BankCodes.Add(new BankCode("064", "GOLDMAN SACHS DO BRASIL BM S.A"));
            BankCodes.Add(new BankCode("066", "BCO MORGAN STANLEY S.A."));
            BankCodes.Add(new BankCode("074", "BCO. J.SAFRA S.A."));
            BankCodes.Add(new BankCode("075", "BCO ABN AMRO S.A."));
            BankCodes.Add(new BankCode("076", "BCO KDB BRASIL S.A."));
            BankCodes.Add(new BankCode("078", "HAITONG BI DO BRASIL S.A."));
            BankCodes.Add(new BankCode("079", "BCO ORIGINAL DO AGRO S/A"));
            BankCodes.Add(new BankCode("080", "B&T CC LTDA."));
            BankCodes.Add(new BankCode("081", "BBN BCO BRASILEIRO DE NEGOCIOS S.A."));
            BankCodes.Add(new BankCode("082", "BANCO TOPÃZIO S.A."));
            BankCodes.Add(new BankCode("083", "BCO DA CHINA BRASIL S.A."));
            BankCodes.Add(new BankCode("084", "UNIPRIME NORTE DO PARANÃ - CC"));
            BankCodes.Add(new BankCode("089", "CCR REG MOGIANA"));
            BankCodes.Add(new BankCode("091", "CCCM UNICRED CENTRAL RS"));
            BankCodes.Add(new BankCode("092", "BRK S.A. CFI"));
            BankCodes.Add(new BankCode("093", "PÃ“LOCRED SCMEPP LTDA."));
            BankCodes.Add(new BankCode("094", "BANCO FINAXIS"));
            BankCodes.Add(new BankCode("095", "TRAVELEX BANCO DE CÃ‚MBIO S.A."));
            BankCodes.Add(new BankCode("096", "BCO B3 S.A."));
            BankCodes.Add(new BankCode("097", "CCC NOROESTE BRASILEIRO LTDA."));
            BankCodes.Add(new BankCode("098", "CREDIALIANÇA CCR"));
            BankCodes.Add(new BankCode("099", "UNIPRIME CENTRAL CCC LTDA."));
            // Zero padding keeps string order and numeric order the same: "099" comes before "100"
            // in both. Unpadded, "99" would sort after "100" as text, because the first character
            // 9 is greater than 1.
            BankCodes.Add(new BankCode("100", "PLANNER CV S.A."));
            BankCodes.Add(new BankCode("101", "RENASCENCA DTVM LTDA"));
            BankCodes.Add(new BankCode("102", "XP INVESTIMENTOS CCTVM S/A"));
            BankCodes.Add(new BankCode("105", "LECCA CFI S.A."));
            BankCodes.Add(new BankCode("108", "PORTOCRED S.A. - CFI"));
            BankCodes.Add(new BankCode("111", "OLIVEIRA TRUST DTVM S.A."));
            BankCodes.Add(new BankCode("113", "MAGLIANO S.A. CCVM"));
            BankCodes.Add(new BankCode("114", "CENTRAL COOPERATIVA DE CRÉDITO NO ESTADO DO ESPÃRITO SANTO"));
            BankCodes.Add(new BankCode("117", "ADVANCED CC LTDA"));
            BankCodes.Add(new BankCode("118", "STANDARD CHARTERED BI S.A."));
            BankCodes.Add(new BankCode("119", "BCO WESTERN UNION"));
            BankCodes.Add(new BankCode("120", "BCO RODOBENS S.A."));
            // Codes are not consecutive; 118 comes right after 117, but 123 is absent. A code that
            // is not in the list should be handled as not found, not taken to mean a missing
            // neighbour.
            BankCodes.Add(new BankCode("121", "BCO AGIBANK S.A."));
            BankCodes.Add(new BankCode("122", "BCO BRADESCO BERJ S.A."));
            BankCodes.Add(new BankCode("124", "BCO WOORI BANK DO BRASIL S.A."));
            BankCodes.Add(new BankCode("125", "BRASIL PLURAL S.A. BCO."));
            BankCodes.Add(new BankCode("126", "BR PARTNERS BI"));
            BankCodes.Add(new BankCode("127", "CODEPE CVC S.A."));
            BankCodes.Add(new BankCode("128", "MS BANK S.A. BCO DE CÃ‚MBIO"));
            BankCodes.Add(new BankCode("129", "UBS BRASIL BI S.A."));
            BankCodes.Add(new BankCode("130", "CARUANA SCFI"));
            BankCodes.Add(new BankCode("131", "TULLETT PREBON BRASIL CVC LTDA"));
            BankCodes.Add(new BankCode("132", "ICBC DO BRASIL BM S.A."));
            BankCodes.Add(new BankCode("133", "CRESOL CONFEDERAÇÃƒO"));
            BankCodes.Add(new BankCode("134", "BGC LIQUIDEZ DTVM LTDA"));
            BankCodes.Add(new BankCode("137", "MULTIMONEY CC LTDA."));
            BankCodes.Add(new BankCode("138", "GET MONEY CC LTDA"));
            BankCodes.Add(new BankCode("139", "INTESA SANPAOLO BRASIL S.A. BM"));
            BankCodes.Add(new BankCode("140", "EASYNVEST - TÃTULO CV SA"));
            BankCodes.Add(new BankCode("142", "BROKER BRASIL CC LTDA."));
            BankCodes.Add(new BankCode("143", "TREVISO CC S.A."));
            BankCodes.Add(new BankCode("144", "BEXS BCO DE CAMBIO S.A."));
            BankCodes.Add(new BankCode("145", "LEVYCAM CCV LTDA"));
            BankCodes.Add(new BankCode("146", "GUITTA CC LTDA"));
            BankCodes.Add(new BankCode("149", "FACTA S.A. CFI"));
            BankCodes.Add(new BankCode("157", "ICAP DO BRASIL CTVM LTDA."));
            BankCodes.Add(new BankCode("159", "CASA CREDITO S.A. SCM"));
            BankCodes.Add(new BankCode("163", "COMMERZBANK BRASIL S.A. - BCO MÚLTIPLO"));
            BankCodes.Add(new BankCode("169", "BCO OLÉ BONSUCESSO CONSIGNADO S.A."));
            BankCodes.Add(new BankCode("172", "ALBATROSS CCV S.A"));
            BankCodes.Add(new BankCode("173", "BRL TRUST DTVM SA"));
            BankCodes.Add(new BankCode("174", "PERNAMBUCANAS FINANC S.A. CFI"));
            // Names are stored exactly as written, with abbreviations, punctuation and letters
            // outside plain ASCII, so matching a name typed by a user needs a comparison that fits
            // that text; an ordinal comparison matches only identical character sequences.
            BankCodes.Add(new BankCode("177", "GUIDE"));
            BankCodes.Add(new BankCode("180", "CM CAPITAL MARKETS CCTVM LTDA"));
            BankCodes.Add(new BankCode("182", "DACASA FINANCEIRA S/A - SCFI"));
            BankCodes.Add(new BankCode("183", "SOCRED S.A. SCM"));
            BankCodes.Add(new BankCode("184", "BCO ITAÚ BBA S.A."));
            BankCodes.Add(new BankCode("188", "ATIVA S.A. INVESTIMENTOS CCTVM"));
            BankCodes.Add(new BankCode("189", "HS FINANCEIRA"));
            BankCodes.Add(new BankCode("190", "SERVICOOP"));
            BankCodes.Add(new BankCode("191", "NOVA FUTURA CTVM LTDA."));
            BankCodes.Add(new BankCode("194", "PARMETAL DTVM LTDA"));
            BankCodes.Add(new BankCode("196", "FAIR CC S.A."));
            BankCodes.Add(new BankCode("197", "STONE PAGAMENTOS S.A."));
            BankCodes.Add(new BankCode("204", "BCO BRADESCO CARTOES S.A."));
            BankCodes.Add(new BankCode("213", "BCO ARBI S.A."));
            BankCodes.Add(new BankCode("217", "BANCO JOHN DEERE S.A."));
            BankCodes.Add(new BankCode("218", "BCO BS2 S.A."));
            BankCodes.Add(new BankCode("222", "BCO CRÉDIT AGRICOLE BR S.A."));
            BankCodes.Add(new BankCode("224", "BCO FIBRA S.A."));
            BankCodes.Add(new BankCode("233", "BANCO CIFRA"));
            BankCodes.Add(new BankCode("241", "BCO CLASSICO S.A."));
            BankCodes.Add(new BankCode("243", "BCO MÃXIMA S.A."));
            BankCodes.Add(new BankCode("246", "BCO ABC BRASIL S.A."));
            BankCodes.Add(new BankCode("249", "BANCO INVESTCRED UNIBANCO S.A."));
            BankCodes.Add(new BankCode("250", "BCV"));
            BankCodes.Add(new BankCode("253", "BEXS CC S.A."));
            BankCodes.Add(new BankCode("254", "PARANA BCO S.A."));
            // The list has no index, so finding a code means walking the entries in order; with
            // 225 entries a lookup reaches at most 225 comparisons.
            BankCodes.Add(new BankCode("260", "NU PAGAMENTOS S.A."));
            BankCodes.Add(new BankCode("265", "BCO FATOR S.A."));
            BankCodes.Add(new BankCode("266", "BCO CEDULA S.A."));
            BankCodes.Add(new BankCode("268", "BARIGUI CH"));
            BankCodes.Add(new BankCode("269", "HSBC BANCO DE INVESTIMENTO"));
            BankCodes.Add(new BankCode("270", "SAGITUR CC LTDA"));
            BankCodes.Add(new BankCode("271", "IB CCTVM LTDA"));
            BankCodes.Add(new BankCode("272", "AGK CC S.A."));
            BankCodes.Add(new BankCode("273", "CCR DE SÃƒO MIGUEL DO OESTE"));
            BankCodes.Add(new BankCode("276", "SENFF S.A. - CFI"));
            BankCodes.Add(new BankCode("278", "GENIAL INVESTIMENTOS CVM S.A."));
            BankCodes.Add(new BankCode("279", "CCR DE PRIMAVERA DO LESTE"));
            BankCodes.Add(new BankCode("280", "AVISTA S.A. CFI"));
            BankCodes.Add(new BankCode("281", "CCR COOPAVEL"));
            BankCodes.Add(new BankCode("283", "RB CAPITAL INVESTIMENTOS DTVM LTDA."));
            BankCodes.Add(new BankCode("285", "FRENTE CC LTDA."));
            BankCodes.Add(new BankCode("286", "CCR DE OURO"));
            BankCodes.Add(new BankCode("288", "CAROL DTVM LTDA."));
            BankCodes.Add(new BankCode("290", "PAGSEGURO"));
            BankCodes.Add(new BankCode("292", "BS2 DTVM S.A."));
            BankCodes.Add(new BankCode("293", "LASTRO RDV DTVM LTDA"));
            BankCodes.Add(new BankCode("298", "VIPS CC LTDA."));
            BankCodes.Add(new BankCode("299", "SOROCRED CFI S.A."));
            // The pairs are plain constructor arguments with no checks here, so nothing stops a
            // code of another length or an empty name from being added; the three-character form
            // holds only because every entry written here uses it.
            BankCodes.Add(new BankCode("300", "BCO LA NACION ARGENTINA"));
            BankCodes.Add(new BankCode("301", "BPP IP S.A."));
            BankCodes.Add(new BankCode("307", "TERRA INVESTIMENTOS DTVM"));
            BankCodes.Add(new BankCode("309", "CAMBIONET CC LTDA"));
            BankCodes.Add(new BankCode("310", "VORTX DTVM LTDA."));
            BankCodes.Add(new BankCode("320", "BCO CCB BRASIL S.A."));
            BankCodes.Add(new BankCode("366", "BCO SOCIETE GENERALE BRASIL"));
            BankCodes.Add(new BankCode("370", "BCO MIZUHO S.A."));
            BankCodes.Add(new BankCode("376", "BCO J.P. MORGAN S.A."));
            BankCodes.Add(new BankCode("394", "BCO BRADESCO FINANC. S.A."));
            BankCodes.Add(new BankCode("412", "BCO CAPITAL S.A."));
            BankCodes.Add(new BankCode("456", "BCO MUFG BRASIL S.A."));
            BankCodes.Add(new BankCode("464", "BCO SUMITOMO MITSUI BRASIL S.A."));
            BankCodes.Add(new BankCode("473", "BCO CAIXA GERAL BRASIL S.A."));
            BankCodes.Add(new BankCode("477", "CITIBANK N.A."));
            BankCodes.Add(new BankCode("487", "DEUTSCHE BANK S.A.BCO ALEMAO"));
            BankCodes.Add(new BankCode("488", "JPMORGAN CHASE BANK"));
            BankCodes.Add(new BankCode("492", "ING BANK N.V."));
            BankCodes.Add(new BankCode("494", "BCO REP ORIENTAL URUGUAY BCE"));
            BankCodes.Add(new BankCode("495", "BCO LA PROVINCIA B AIRES BCE"));
            BankCodes.Add(new BankCode("505", "BCO CREDIT SUISSE (BRL) S.A."));
            BankCodes.Add(new BankCode("545", "SENSO CCVM S.A."));
            // The gaps grow in this part of the run, from 545 straight to 600. Ranges between
            // listed codes contain no entries.
            BankCodes.Add(new BankCode("600", "BCO LUSO BRASILEIRO S.A."));
            BankCodes.Add(new BankCode("604", "BCO INDUSTRIAL DO BRASIL S.A."));
            BankCodes.Add(new BankCode("610", "BCO VR S.A."));
            BankCodes.Add(new BankCode("611", "BCO PAULISTA S.A."));
            BankCodes.Add(new BankCode("612", "BCO GUANABARA S.A."));
            BankCodes.Add(new BankCode("613", "OMNI BANCO S.A."));
            BankCodes.Add(new BankCode("626", "BCO FICSA S.A."));
            BankCodes.Add(new BankCode("630", "BCO INTERCAP S.A."));
            BankCodes.Add(new BankCode("634", "BCO TRIANGULO S.A."));
            BankCodes.Add(new BankCode("637", "BCO SOFISA S.A."));
            BankCodes.Add(new BankCode("641", "BCO ALVORADA S.A."));
            BankCodes.Add(new BankCode("643", "BCO PINE S.A."));
            BankCodes.Add(new BankCode("652", "ITAÚ UNIBANCO HOLDING S.A."));
            BankCodes.Add(new BankCode("653", "BCO INDUSVAL S.A."));
            BankCodes.Add(new BankCode("654", "BCO A.J. RENNER S.A."));
            BankCodes.Add(new BankCode("707", "BCO DAYCOVAL S.A"));
            BankCodes.Add(new BankCode("712", "BCO OURINVEST S.A."));
            BankCodes.Add(new BankCode("739", "BCO CETELEM S.A."));
            BankCodes.Add(new BankCode("741", "BCO RIBEIRAO PRETO S.A."));
            BankCodes.Add(new BankCode("743", "BANCO SEMEAR"));
            BankCodes.Add(new BankCode("746", "BCO MODAL S.A."));
            BankCodes.Add(new BankCode("747", "BCO RABOBANK INTL BRASIL S.A."));
            BankCodes.Add(new BankCode("751", "SCOTIABANK BRASIL"));
            BankCodes.Add(new BankCode("752", "BCO BNP PARIBAS BRASIL S A"));
            BankCodes.Add(new BankCode("753", "NOVO BCO CONTINENTAL S.A. - BM"));
            BankCodes.Add(new BankCode("754", "BANCO SISTEMA"));
            BankCodes.Add(new BankCode("755", "BOFA MERRILL LYNCH BM S.A."));
            // Code 757 is the last and highest code in the ascending run. Entries needed after
            // construction have to be added through the BankCodes list, and they land at its end
            // unless inserted by position.
            BankCodes.Add(new BankCode("757", "BCO KEB HANA DO BRASIL S.A."));
        }
    }
}
