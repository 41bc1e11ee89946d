namespace EtsyAPIManager.Model
{
    /// <summary>
	/// An enumeration class representing the unit of an items' dimensions
	/// </summary>
	public enum ItemDimensionsUnitEnum
    {
        /// <summary>
        /// "in" is a C# keyword, so the @ prefix is needed; the member name is still "in".
        /// </summary>
        @in = 0,
        ft = 1,
        mm = 2,
        cm = 3,
        m = 4
    }

    /// <summary>
    /// An enumeration class representing the unit of an items' weight
    /// </summary>
    public enum ItemWeightUnitEnum
    {
        /// <summary>
        /// The numeric values follow declaration order, so inserting a member renumbers the ones
        /// after it and changes any values already stored.
        /// </summary>
        oz = 0,
        lb = 1,
        g = 2,
        kg = 3
    }

    /// <summary>
    /// An enumeration class representing the occasion of an Listing
    /// </summary>
    public enum OccasionEnum
    {
        /// <summary>
        /// The names mirror API strings, including the underscores, so renaming a member changes
        /// the text it maps to.
        /// </summary>
        anniversary = 0,
        baptism = 1,
        bar_or_bat_mitzvah = 2,
        birthday = 3,
        canada_day = 4,
        chinese_new_year = 5,
        cinco_de_mayo = 6,
        confirmation = 7,
        christmas = 8,
        day_of_the_dead = 9,
        easter = 10,
        eid = 11,
        engagement = 12,
        fathers_day = 13,
        get_well = 14,
        graduation = 15,
        halloween = 16,
        hanukkah = 17,
        housewarming = 18,
        kwanzaa = 19,
        prom = 20,
        july_4th = 21,
        mothers_day = 22,
        new_baby = 23,
        new_years = 24,
        quinceanera = 25,
        retirement = 26,
        st_patricks_day = 27,
        sweet_16 = 28,
        sympathy = 29,
        thanksgiving = 30,
        valentines = 31,
        wedding = 32
    }

    /// <summary>
    /// Enumeration class that represents the permission scopes of the API
    /// </summary>
    public enum PermissionScopeEnumType
    {
        //Usually associated with email address requests for reminders and promotional purposes.
        email_r = 0,

        //Read access to all listings, even those that are not active.
        listings_r = 1,

        //Associated with the creation and updating of listings, and performing transactions.
        listings_w = 2,

        //Associated with deleting listings that were created through the API.
        listings_d = 3,

        //Read access to a user’s purchases and sales.
        transactions_r = 4,

        //Access to buy and sell on behalf of a user.
        transactions_w = 5,

        //Access to a user’s billing, payment, and account information.
        billing_r = 6,

        //Read access to a user’s public information.
        profile_r = 7,

        //Write access to a user’s public and private settings and preferences.
        profile_w = 8,

        //Read / Write access to a user’s private address information.
        address_r = 9,

        //Write access to a user’s private address information.
        address_w = 10,

        //Manage a user’s favorites, both listings and shops.
        favorites_rw = 11,

        //Update and manage shops, either their own or on behalf of others.
        shops_rw = 12,

        //Manage items in a user’s cart (additionally access is needed to checkout).
        cart_rw = 13,

        //Read/write Shop owners' recommended listings.
        recommend_rw = 14,

        //Manage a user's feedback.  This includes read feedback awaiting left and write interaction within the feedbacktool
        feedback_r = 15,

        //Read Treasury lists
        treasury_r = 16,

        //Write to Treasury lists
        treasury_w = 17
    }


    /// <summary>
    /// An enumeration class representing the recipient of a Listing
    /// </summary>
    public enum RecipientEnum
    {
        men = 0,
        women = 1,
        unisex_adults = 2,
        teen_boys = 3,
        teen_girls = 4,
        teens = 5,
        boys = 6,
        girls = 7,
        children = 8,
        baby_boys = 9,
        baby_girls = 10,
        babies = 11,
        birds = 12,
        cats = 13,
        dogs = 14,
        pets = 15,
        not_specified = 16
    }

    /// <summary>
    /// Enumeration type of the different states of a Listing
    /// </summary>
    public enum StateEnum
    {
        /// <summary>
        /// "private" is a C# keyword, so the @ prefix is needed; the name is still "private".
        /// </summary>
        active = 0,
        removed = 1,
        sold_out = 2,
        expired = 3,
        edit = 4,
        draft = 5,
        @private = 6,
        unavailable = 7
    }

    /// <summary>
    /// An enumeration class representing who made the Listing
    /// </summary>
    public enum WhoMadeEnum
    {
        /// <summary>
        /// Values 0 to 2 are the only ones defined, so a cast from any other integer gives an
        /// unnamed value.
        /// </summary>
        i_did = 0,
        collective = 1,
        someone_else = 2
    }
}
