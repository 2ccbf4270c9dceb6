/*
 * Lists icon names as an enum. No member sets its own value, so each takes its position counting
 * up from zero, and the order of the lines sets each number.
 */
namespace SydeBex.WpfControls.MBFontAwsome
{
    public enum MBFonts
    { 
        bars,
        cog,
        keyboard,
        filter,
        user,
        add,
        history,
        search,
        refresh,
        cubes,
        close,
        bank,
        lockIcon,
        share,
        back,
        group,
        ungroup,
        /// <summary>
        /// `none` is 17, not zero, so `default(MBFonts)` and any unset field read as `bars`.
        /// </summary>
        none,
        delete,
        undo,
        th_normal,
        wifi,
        excel,
        documents,
        import,
        export,
        unsort,
        doorpivot,
        arrows_h,
        text_width,
        plus,
        plus_circle,
        question,
        question_circle,
        cloud_download,
        edit,
        ban_circle,
        check_sign,
        /// <summary>
        /// Adding a member here, at the end, keeps the existing numbers. Inserting one earlier
        /// shifts every number after it.
        /// </summary>
        unlocked_icon,
        /// <summary>
        /// The same icon as cog, under the name UserSettingHeader.xaml gives it.
        /// </summary>
        Solid_Cog,
    }
}
