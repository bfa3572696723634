/*
 * Plain data classes with public get/set properties and no logic. A KorchamResponseParam holds
 * product details mostly as strings, with lists of BaseItem, Company, Country, Standard and
 * Attribute entries and one Nutrient. The Nutrient holds a Total summary and Content entries, and
 * each Content entry holds its own Ingredient list.
 */
using System;
using System.Collections.Generic;

namespace MemberShip.Popups
{
    public class KorchamResponseParam
    {
        public string createDateTime { get; set; }

        public string modifyDateTime { get; set; }

        public string gtin { get; set; }

        public string kanCode { get; set; }

        public string clsTotalNm { get; set; }

        /// <summary>
        /// None of the list or object properties is initialized, so each stays null until it is
        /// assigned, and readers must handle null as well as empty lists.
        /// </summary>
        public List<BaseItem> baseItems { get; set; }

        public List<Company> companies { get; set; }

        public List<string> brands { get; set; }

        public string brandedCompanyName { get; set; }

        public string importation { get; set; }

        public List<Country> countries { get; set; }

        public List<Standard> standards { get; set; }

        public string prdUnit { get; set; }

        public string prdComp { get; set; }

        public string pacUnitQty { get; set; }

        public string originVolume { get; set; }

        public string totalVolume { get; set; }

        /// <summary>
        /// Sizes, volumes and quantities are kept as strings, so callers must parse them and handle
        /// text that is not a number.
        /// </summary>
        public string width { get; set; }

        public string depth { get; set; }

        public string height { get; set; }

        public string prdPacTyp { get; set; }

        public string prdPacMtrl { get; set; }

        public List<string> rcspMrk { get; set; }

        public string childPrdYn { get; set; }

        public string aduPrdYn { get; set; }

        public string stgHanPcu { get; set; }

        public string mktPhrase { get; set; }

        public string etcAtrribute { get; set; }

        public List<string> images { get; set; }

        /// <summary>
        /// Attribute here resolves to the class declared in this namespace rather than
        /// System.Attribute, because types in the enclosing namespace take precedence over the
        /// using System directive.
        /// </summary>
        public List<Attribute> attributes { get; set; }

        public Nutrient nutrient { get; set; }

        public string rawMaterialText { get; set; }
    }

    public class BaseItem
    {
        public string name { get; set; }

        public string value { get; set; }
    }

    public class Company
    {
        public string type { get; set; }

        public string name { get; set; }

        public List<string> addresses { get; set; }
    }

    public class Country
    {
        public string name { get; set; }

        public List<string> values { get; set; }
    }

    public class Standard
    {
        public string name { get; set; }

        public string value { get; set; }
    }

    public class Attribute
    {
        /// <summary>
        /// code is the only numeric scalar in these classes; every other scalar, nutrient figures
        /// included, is a string.
        /// </summary>
        public long code { get; set; }

        public string name { get; set; }

        public string value { get; set; }
    }

    public class Nutrient
    {
        public Total total { get; set; }

        public List<Content> contents { get; set; }
    }

    public class Total
    {
        public string weight { get; set; }

        public string calories { get; set; }

        public string quantity { get; set; }

        public string unit { get; set; }
    }

    public class Content
    {
        public string description { get; set; }

        public string quantity { get; set; }

        public string unit { get; set; }

        public List<Ingredient> ingredients { get; set; }
    }

    public class Ingredient
    {
        public string name { get; set; }

        public string quantity { get; set; }

        public string rate { get; set; }
    }
}
