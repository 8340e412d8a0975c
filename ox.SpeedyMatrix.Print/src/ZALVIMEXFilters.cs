/*
 * Holds the settings that pick and narrow the data of a report: the kind of filter, how the
 * outline is paginated, string selections and integer flags. It has no logic of its own. Callers
 * set the properties, and whatever reads them later decides what the values mean. A new instance
 * starts with no filter, every string selection null and every integer flag 0, so only the values
 * a caller sets differ from that state.
 */
namespace ox.SpeedyMatrix.Print
{

    #region Enums

    /// <summary>
    /// Im folgenden sind alle Enums für die Auswahl des Reports definiert. Jeder 
    /// Report bietet bestimmte Filtermöglichkeiten an mit deren Hilfe die Daten 
    /// im Report eingeschränkt werden können.
    /// Die Erste Auswahl in allen Filtern entspricht immer der gleichen Bedeutung 
    /// das heisst es werden die Daten ohne Einschränkung gedruckt
    /// </summary>

    public class ZALVIMEXFilters
    {
        /// <summary>
        /// The members have no explicit values, so they count from 0 in declaration order.
        /// ftKein_Filter is 0 and ftAlle_Zylinder_einer_Subcard is 9. Reordering or inserting
        /// members changes the number behind each stored choice.
        /// </summary>
        public enum ENFilterType
        {
            ftKein_Filter,
            ftAlle_Bezeichnungen_Zylinder_eines_VA,
            ftAlle_bestellten_Zylinder,
            ftAlle_bestellten_Bezeichnungen_Zylinder_inkl_ZZ,
            ftAlle_selektierten_Bezeichnungen_Zylinder,
            ftAlle_selektierten_Bezeichnungen_Zylinder_inkl_ZZ,
            ftAlle_Bezeichnungen_die_selektierte_Zylinder_oeffnen,
            ftAlle_Zylinder_die_von_selektieren_Bezeichnungen_geoeffnet_werden,
            ftAlle_Zylinder_einer_Gliederung,
            ftAlle_Zylinder_einer_Subcard

        }
        /// <summary>
        /// Numbered the same way, 0 for ftKein_Filter up to 4. It is separate from ENFilterType,
        /// and no field or property of this class uses it.
        /// </summary>
        public enum ENFilterTypeConcept
        {
            ftKein_Filter,
            ftAlle_selektierten_Konzeptbezeichnungen_und_Konzeptpositionen,
            ftAlle_selektierten_Konzeptbezeichnungen_und_Konzeptpositionen_inkl_ZZ,
            ftAlle_Konzeptbezeichnungen_die_selektierten_Konzeptpositionen_oeffnen,
            ftAlle_Konzeptpositionen_die_von_den_selektierten_Konzeptbezeichnungen_geoeffnet_werden

        }
        /// <summary>
        /// opKeine is 0 and opMieterfirma is 4. A field of this type that is never assigned holds
        /// opKeine.
        /// </summary>
        public enum ENOutlinePaginationOptions
        {
            opKeine,
            opLiegenschaft,
            opGebaeude,
            opStockwerk,
            opMieterfirma
        }
        #endregion Enums

        /// <summary>
        /// The constructor does not assign this field, so it keeps the C# default of 0, which is
        /// opKeine.
        /// </summary>
        private ENOutlinePaginationOptions peOutlinePaginationType;
        /// <summary>
        /// Starts at ftKein_Filter, set in the constructor.
        /// </summary>
        private ENFilterType peFilterType;
        /// <summary>
        /// The string selections are stored exactly as given. Nothing here checks their format or
        /// emptiness, and the constructor leaves them null.
        /// </summary>
        private string psSelectedBezeichnungen;
        private string psSelectedZylinders;
        /// <summary>
        /// The integer flags accept any int with no range check. The constructor sets each to 0.
        /// </summary>
        private int piRemoveEmptyPaginationBezeichnung;
        private string psSelectedOutlinePagination;
        private string psSelectedLiegenschaft;
        private string psSelectedGebaeude;
        private string psSelectedStockwerk;
        private string psSelectedMieterFirma;
        private string psSelectedVerkaufsauftrag;
        private string psSelectedSubcard;
        private int piShowZylinderComplete;
        private int piShowOnlyComponentsInVA;

        /// <summary>
        /// Puts the instance into its unfiltered state. OutlinePagination is the one setting not
        /// assigned here and relies on the field default instead.
        /// </summary>
        public ZALVIMEXFilters()
        {
            peFilterType = ENFilterType.ftKein_Filter;
            psSelectedBezeichnungen = null;
            psSelectedZylinders = null;
            piRemoveEmptyPaginationBezeichnung = 0;
            psSelectedOutlinePagination = null;
            psSelectedLiegenschaft = null;
            psSelectedGebaeude = null;
            psSelectedStockwerk = null;
            psSelectedMieterFirma = null;
            psSelectedVerkaufsauftrag = null;
            psSelectedSubcard = null;
            piShowZylinderComplete = 0;
            piShowOnlyComponentsInVA = 0;
        }

        #region Properties

        /// <summary>
        /// Like all properties below, a plain get and set with no validation: the next get returns
        /// the last value set.
        /// </summary>
        public ENFilterType FilterType
        {
            get
            {
                return peFilterType;
            }
            set
            {
                peFilterType = value;
            }
        }
        public string SelectedBezeichnungen
        {
            get
            {
                return psSelectedBezeichnungen;
            }
            set
            {
                psSelectedBezeichnungen = value;
            }
        }
        public string SelectedZylinders
        {
            get
            {
                return psSelectedZylinders;
            }
            set
            {
                psSelectedZylinders = value;
            }
        }
        /// <summary>
        /// A string kept apart from the OutlinePagination enum. Nothing in this class keeps the two
        /// consistent.
        /// </summary>
        public string SelectedOutlinePagination
        {
            get
            {
                return psSelectedOutlinePagination;
            }
            set
            {
                psSelectedOutlinePagination = value;
            }
        }
        public string SelectedLiegenschaft
        {
            get
            {
                return psSelectedLiegenschaft;
            }
            set
            {
                psSelectedLiegenschaft = value;
            }
        }
        public string SelectedGebaeude
        {
            get
            {
                return psSelectedGebaeude;
            }
            set
            {
                psSelectedGebaeude = value;
            }
        }
        public string SelectedStockwerk
        {
            get
            {
                return psSelectedStockwerk;
            }
            set
            {
                psSelectedStockwerk = value;
            }
        }
        public string SelectedMieterFirma
        {
            get
            {
                return psSelectedMieterFirma;
            }
            set
            {
                psSelectedMieterFirma = value;
            }
        }
        /// <summary>
        /// Reads opKeine until a caller sets it, because the constructor skips its backing field.
        /// </summary>
        public ENOutlinePaginationOptions OutlinePagination
        {
            get
            {
                return peOutlinePaginationType;
            }
            set
            {
                peOutlinePaginationType = value;
            }
        }
        public string SelectedVerkaufsauftrag
        {
            get
            {
                return psSelectedVerkaufsauftrag;
            }
            set
            {
                psSelectedVerkaufsauftrag = value;
            }
        }
        /// <summary>
        /// Backed by psSelectedSubcard, which starts null.
        /// </summary>
        public string SelectedSubCard
        {
            get
            {
                return psSelectedSubcard;
            }
            set
            {
                psSelectedSubcard = value;
            }
        }
        /// <summary>
        /// An int flag, not a bool, so callers may store values other than 0 and 1 and readers must
        /// handle them.
        /// </summary>
        public int RemoveEmptyPaginationBezeichnung
        {
            get
            {
                return piRemoveEmptyPaginationBezeichnung;
            }
            set
            {
                piRemoveEmptyPaginationBezeichnung = value;
            }
        }
        /// <summary>
        /// Reads and writes piShowZylinderComplete despite the spelling of the property name.
        /// </summary>
        public int ShowZylidnerComplete
        {
            get
            {
                return piShowZylinderComplete;
            }
            set
            {
                piShowZylinderComplete = value;
            }
        }
        /// <summary>
        /// Backed by piShowOnlyComponentsInVA. Like the other flags it starts at 0 and keeps
        /// whatever int is set.
        /// </summary>
        public int ShowOnlyComponentsInVa
        {
            get
            {
                return piShowOnlyComponentsInVA;
            }
            set
            {
                piShowOnlyComponentsInVA = value;
            }
        }

        #endregion Properties
    }
}
