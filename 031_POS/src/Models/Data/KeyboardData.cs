/*
 * Builds a shared table of six on-screen keyboard button sets once per process, then gives each
 * new instance the set chosen by a language byte and an optional caps flag. The constructor first
 * calls the cache builder. The first time the builder finds the dictionary empty, it fills it
 * under a lock. The constructor then joins the language number with "", "0" or "1" to form the
 * lookup key. Each set is an ordered list of entries that pair a "КЛВ" label with an image path
 * under the given folder, and every set ends with the same six entries added by AddDefaultBtn.
 * Nothing clears the cache, so the folder passed on the first build applies to every later
 * instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using POS.Models.ControlInfos;
using POS.Models.Interfaces;

namespace POS.Models.Data
{
    /// <summary>
    /// Each instance holds only one reference to a cached button list. All set content lives in the
    /// static dictionary below, which every instance shares.
    /// </summary>
    public class KeyboardData
    {
        /// <summary>
        /// After construction this is either null, when the key is not in the cache, or the very
        /// list stored in the cache. It is not a copy, because List is a reference type. Adding,
        /// removing or reordering entries through it changes that set for every instance built with
        /// the same key, including those created later. The setter is public, so a caller can
        /// assign a list of its own, and that leaves the cached set untouched.
        /// </summary>
        public List<IButtonCoreControlInfo> buttons { get; set; }

        /// <summary>
        /// language and capsLock together pick one of six sets: language 0 or 1 combined with null,
        /// false or true. A language such as 2 finds no key, and buttons then stays null, so
        /// callers must handle a null list. path is the folder the image file names are joined to.
        /// It only has an effect on the call that actually builds the cache, because later calls
        /// find the dictionary already filled and never read it.
        /// </summary>
        public KeyboardData(byte language, bool? capsLock, string path)
        {
            // This must run before the lookup below. The dictionary starts empty, so without this
            // call the lookup would always miss. Once the cache is filled, this returns at once on
            // every later call without taking the lock.
            CreateCacheKeyboardData(path);
            // Turns the caps flag into a key suffix. null gives "", false gives "0" because
            // Convert.ToInt32(false) is 0, and true gives "1" because Convert.ToInt32(true) is 1.
            // Keeping null apart from false is what lets the caps-less sets "0" and "1" exist next
            // to the caps-off sets "00" and "10".
            string k = capsLock == null ? "" : Convert.ToInt32(capsLock.Value).ToString();
            // In C# a byte plus a string is string concatenation, so the byte is written in
            // decimal and the suffix follows it. For example, language 1 with capsLock true gives
            // "1" + "1" = "11", the set with Cyrillic capitals and symbols. Language 0 with
            // capsLock null gives just "0", the set with digits and Latin capitals.
            string key = language + k;
            // The ContainsKey check guards the indexer, which would throw KeyNotFoundException for
            // an unknown key. With the check, a miss leaves buttons at its default null instead of
            // failing the constructor.
            if (keyboards.ContainsKey(key))
                buttons = keyboards[key];
        }

        /// <summary>Записывает переупотребляемые модели клавиатур в кеш, для более быстрого доступа</summary>
        private static void CreateCacheKeyboardData(string path)
        {
            // Outer check: once any set has been added, the method returns straight away without
            // entering the lock. The full six-set build therefore runs only on the first call that
            // finds the dictionary empty.
            if (keyboards.Count == 0)
            {
                // The lock is taken on the private dictionary itself, so only code in this class
                // can compete for it. Threads that arrive while the first build is running wait
                // here until that build finishes or throws.
                lock (keyboards)
                {
                    // A thread that waited while another finished the build finds the dictionary
                    // filled here and skips the build. This keeps Dictionary.Add from being called
                    // twice with the same key, which would throw ArgumentException. If path is
                    // null, Path.Combine throws ArgumentNullException before the first Add. The
                    // exception releases the lock as it leaves the block, the dictionary stays
                    // empty, and the next constructor call tries the whole build again.
                    if (keyboards.Count == 0)
                    {
                        // This is the set stored under key "0", reached with language 0 and
                        // capsLock null: digits, Latin capitals and some punctuation. Blank lines
                        // split the entries into groups of 12, 12, 12 and 11. Every other set uses
                        // the same group sizes, so each set has 47 entries of its own before the
                        // six shared entries are added, 53 in total. Each entry is built from its
                        // label and Path.Combine(path, file name), so every image path depends on
                        // the folder given on this first build.
                        List<IButtonCoreControlInfo> btn = new()
                        {
                            new ButtonCoreControlInfo("КЛВ1", Path.Combine(path, "pos_ru_ru_keyboard_1.png")),
                            new ButtonCoreControlInfo("КЛВ2", Path.Combine(path, "pos_ru_ru_keyboard_2.png")),
                            new ButtonCoreControlInfo("КЛВ3", Path.Combine(path, "pos_ru_ru_keyboard_3.png")),
                            new ButtonCoreControlInfo("КЛВ4", Path.Combine(path, "pos_ru_ru_keyboard_4.png")),
                            new ButtonCoreControlInfo("КЛВ5", Path.Combine(path, "pos_ru_ru_keyboard_5.png")),
                            new ButtonCoreControlInfo("КЛВ6", Path.Combine(path, "pos_ru_ru_keyboard_6.png")),
                            new ButtonCoreControlInfo("КЛВ7", Path.Combine(path, "pos_ru_ru_keyboard_7.png")),
                            new ButtonCoreControlInfo("КЛВ8", Path.Combine(path, "pos_ru_ru_keyboard_8.png")),
                            new ButtonCoreControlInfo("КЛВ9", Path.Combine(path, "pos_ru_ru_keyboard_9.png")),
                            new ButtonCoreControlInfo("КЛВ0", Path.Combine(path, "pos_ru_ru_keyboard_0.png")),
                            new ButtonCoreControlInfo("КЛВ-", Path.Combine(path, "pos_ru_ru_keyboard_minus.png")),
                            new ButtonCoreControlInfo("КЛВ=", Path.Combine(path, "pos_ru_ru_keyboard_eq.png")),

                            new ButtonCoreControlInfo("КЛВQ", Path.Combine(path, "pos_ru_ru_keyboard_Q.png")),
                            new ButtonCoreControlInfo("КЛВW", Path.Combine(path, "pos_ru_ru_keyboard_W.png")),
                            new ButtonCoreControlInfo("КЛВE", Path.Combine(path, "pos_ru_ru_keyboard_E.png")),
                            new ButtonCoreControlInfo("КЛВR", Path.Combine(path, "pos_ru_ru_keyboard_R.png")),
                            new ButtonCoreControlInfo("КЛВT", Path.Combine(path, "pos_ru_ru_keyboard_T.png")),
                            new ButtonCoreControlInfo("КЛВY", Path.Combine(path, "pos_ru_ru_keyboard_Y.png")),
                            new ButtonCoreControlInfo("КЛВU", Path.Combine(path, "pos_ru_ru_keyboard_U.png")),
                            new ButtonCoreControlInfo("КЛВI", Path.Combine(path, "pos_ru_ru_keyboard_I.png")),
                            new ButtonCoreControlInfo("КЛВO", Path.Combine(path, "pos_ru_ru_keyboard_O.png")),
                            new ButtonCoreControlInfo("КЛВP", Path.Combine(path, "pos_ru_ru_keyboard_P.png")),
                            new ButtonCoreControlInfo("КЛВ(", Path.Combine(path, "pos_ru_ru_keyboard_stLeft.png")),
                            new ButtonCoreControlInfo("КЛВ)", Path.Combine(path, "pos_ru_ru_keyboard_stRight.png")),

                            new ButtonCoreControlInfo("КЛВA", Path.Combine(path, "pos_ru_ru_keyboard_A.png")),
                            new ButtonCoreControlInfo("КЛВS", Path.Combine(path, "pos_ru_ru_keyboard_S.png")),
                            new ButtonCoreControlInfo("КЛВD", Path.Combine(path, "pos_ru_ru_keyboard_D.png")),
                            new ButtonCoreControlInfo("КЛВF", Path.Combine(path, "pos_ru_ru_keyboard_F.png")),
                            new ButtonCoreControlInfo("КЛВG", Path.Combine(path, "pos_ru_ru_keyboard_G.png")),
                            new ButtonCoreControlInfo("КЛВH", Path.Combine(path, "pos_ru_ru_keyboard_H.png")),
                            new ButtonCoreControlInfo("КЛВJ", Path.Combine(path, "pos_ru_ru_keyboard_J.png")),
                            new ButtonCoreControlInfo("КЛВK", Path.Combine(path, "pos_ru_ru_keyboard_K.png")),
                            new ButtonCoreControlInfo("КЛВL", Path.Combine(path, "pos_ru_ru_keyboard_L.png")),
                            new ButtonCoreControlInfo("КЛВ:", Path.Combine(path, "pos_ru_ru_keyboard_simpp.png")),
                            new ButtonCoreControlInfo("КЛВ|", Path.Combine(path, "pos_ru_ru_keyboard_line.png")),
                            new ButtonCoreControlInfo("КЛВESC", Path.Combine(path, "pos_ru_ru_keyboard_esc.png")),

                            new ButtonCoreControlInfo("КЛВ*", Path.Combine(path, "pos_ru_ru_keyboard_sim8.png")),
                            new ButtonCoreControlInfo("КЛВZ", Path.Combine(path, "pos_ru_ru_keyboard_Z.png")),
                            new ButtonCoreControlInfo("КЛВX", Path.Combine(path, "pos_ru_ru_keyboard_X.png")),
                            new ButtonCoreControlInfo("КЛВC", Path.Combine(path, "pos_ru_ru_keyboard_C.png")),
                            new ButtonCoreControlInfo("КЛВV", Path.Combine(path, "pos_ru_ru_keyboard_V.png")),
                            new ButtonCoreControlInfo("КЛВB", Path.Combine(path, "pos_ru_ru_keyboard_B.png")),
                            new ButtonCoreControlInfo("КЛВN", Path.Combine(path, "pos_ru_ru_keyboard_N.png")),
                            new ButtonCoreControlInfo("КЛВM", Path.Combine(path, "pos_ru_ru_keyboard_M.png")),
                             new ButtonCoreControlInfo("КЛВleft", Path.Combine(path, "pos_ru_ru_keyboard_left.png")),
                               new ButtonCoreControlInfo("КЛВright", Path.Combine(path, "pos_ru_ru_keyboard_right.png")),
                             new ButtonCoreControlInfo("КЛВ?", Path.Combine(path, "pos_ru_ru_keyboard_quest.png")),
                             };
                        // Adds the six shared entries at the end, after this set's own 47. They
                        // sit at zero-based positions 47 to 52, which is the same in all six sets.
                        AddDefaultBtn(ref btn, path);
                        // Key "0" matches language 0 with capsLock null, as the constructor builds
                        // it. btn is then pointed at a new list rather than cleared, so the list
                        // stored under this key is not affected when the next set is built.
                        keyboards.Add("0", btn);

                        // This is the set for key "01", language 0 with capsLock true. The first
                        // group holds symbols such as "КЛВ!", "КЛВ#" and "КЛВ$" in place of
                        // digits. The brace entries replace the bracket entries at the end of the
                        // second group. The last group opens with "КЛВDOWN" where set "0" has
                        // "КЛВ*". The letter entries keep the same capital labels and image files
                        // as set "0". This set already lists "КЛВ@", and the same label is one of
                        // the six shared entries.
                        btn = new()
                        {
                            new ButtonCoreControlInfo("КЛВ!", Path.Combine(path, "pos_ru_ru_keyboard_sim1.png")),
                            new ButtonCoreControlInfo("КЛВ@", Path.Combine(path, "pos_ru_ru_keyboard_sim2.png")),
                            new ButtonCoreControlInfo("КЛВ#", Path.Combine(path, "pos_ru_ru_keyboard_sim3.png")),
                            new ButtonCoreControlInfo("КЛВ$", Path.Combine(path, "pos_ru_ru_keyboard_sim4.png")),
                            new ButtonCoreControlInfo("КЛВ%", Path.Combine(path, "pos_ru_ru_keyboard_sim5.png")),
                            new ButtonCoreControlInfo("КЛВ^", Path.Combine(path, "pos_ru_ru_keyboard_sim6.png")),
                            new ButtonCoreControlInfo("КЛВAmper", Path.Combine(path, "pos_ru_ru_keyboard_sim7.png")),
                            new ButtonCoreControlInfo("КЛВ*", Path.Combine(path, "pos_ru_ru_keyboard_sim8.png")),
                            new ButtonCoreControlInfo("КЛВ(", Path.Combine(path, "pos_ru_ru_keyboard_stLeft.png")),
                            new ButtonCoreControlInfo("КЛВ)", Path.Combine(path, "pos_ru_ru_keyboard_stRight.png")),
                            new ButtonCoreControlInfo("КЛВ_", Path.Combine(path, "pos_ru_ru_keyboard_under.png")),
                            new ButtonCoreControlInfo("КЛВ+", Path.Combine(path, "pos_ru_ru_keyboard_plus.png")),

                            new ButtonCoreControlInfo("КЛВQ", Path.Combine(path, "pos_ru_ru_keyboard_Q.png")),
                            new ButtonCoreControlInfo("КЛВW", Path.Combine(path, "pos_ru_ru_keyboard_W.png")),
                            new ButtonCoreControlInfo("КЛВE", Path.Combine(path, "pos_ru_ru_keyboard_E.png")),
                            new ButtonCoreControlInfo("КЛВR", Path.Combine(path, "pos_ru_ru_keyboard_R.png")),
                            new ButtonCoreControlInfo("КЛВT", Path.Combine(path, "pos_ru_ru_keyboard_T.png")),
                            new ButtonCoreControlInfo("КЛВY", Path.Combine(path, "pos_ru_ru_keyboard_Y.png")),
                            new ButtonCoreControlInfo("КЛВU", Path.Combine(path, "pos_ru_ru_keyboard_U.png")),
                            new ButtonCoreControlInfo("КЛВI", Path.Combine(path, "pos_ru_ru_keyboard_I.png")),
                            new ButtonCoreControlInfo("КЛВO", Path.Combine(path, "pos_ru_ru_keyboard_O.png")),
                            new ButtonCoreControlInfo("КЛВP", Path.Combine(path, "pos_ru_ru_keyboard_P.png")),
                            new ButtonCoreControlInfo("КЛВ{", Path.Combine(path, "pos_ru_ru_keyboard_bckLeft.png")),
                            new ButtonCoreControlInfo("КЛВ}", Path.Combine(path, "pos_ru_ru_keyboard_bckRight.png")),

                            new ButtonCoreControlInfo("КЛВA", Path.Combine(path, "pos_ru_ru_keyboard_A.png")),
                            new ButtonCoreControlInfo("КЛВS", Path.Combine(path, "pos_ru_ru_keyboard_S.png")),
                            new ButtonCoreControlInfo("КЛВD", Path.Combine(path, "pos_ru_ru_keyboard_D.png")),
                            new ButtonCoreControlInfo("КЛВF", Path.Combine(path, "pos_ru_ru_keyboard_F.png")),
                            new ButtonCoreControlInfo("КЛВG", Path.Combine(path, "pos_ru_ru_keyboard_G.png")),
                            new ButtonCoreControlInfo("КЛВH", Path.Combine(path, "pos_ru_ru_keyboard_H.png")),
                            new ButtonCoreControlInfo("КЛВJ", Path.Combine(path, "pos_ru_ru_keyboard_J.png")),
                            new ButtonCoreControlInfo("КЛВK", Path.Combine(path, "pos_ru_ru_keyboard_K.png")),
                            new ButtonCoreControlInfo("КЛВL", Path.Combine(path, "pos_ru_ru_keyboard_L.png")),
                            new ButtonCoreControlInfo("КЛВ:", Path.Combine(path, "pos_ru_ru_keyboard_simpp.png")),
                            new ButtonCoreControlInfo("КЛВ|", Path.Combine(path, "pos_ru_ru_keyboard_line.png")),
                            new ButtonCoreControlInfo("КЛВESC", Path.Combine(path, "pos_ru_ru_keyboard_esc.png")),

                            new ButtonCoreControlInfo("КЛВDOWN", Path.Combine(path, "pos_ru_ru_keyboard_dn.png")),
                            new ButtonCoreControlInfo("КЛВZ", Path.Combine(path, "pos_ru_ru_keyboard_Z.png")),
                            new ButtonCoreControlInfo("КЛВX", Path.Combine(path, "pos_ru_ru_keyboard_X.png")),
                            new ButtonCoreControlInfo("КЛВC", Path.Combine(path, "pos_ru_ru_keyboard_C.png")),
                            new ButtonCoreControlInfo("КЛВV", Path.Combine(path, "pos_ru_ru_keyboard_V.png")),
                            new ButtonCoreControlInfo("КЛВB", Path.Combine(path, "pos_ru_ru_keyboard_B.png")),
                            new ButtonCoreControlInfo("КЛВN", Path.Combine(path, "pos_ru_ru_keyboard_N.png")),
                            new ButtonCoreControlInfo("КЛВM", Path.Combine(path, "pos_ru_ru_keyboard_M.png")),
                             new ButtonCoreControlInfo("КЛВleft", Path.Combine(path, "pos_ru_ru_keyboard_left.png")),
                               new ButtonCoreControlInfo("КЛВright", Path.Combine(path, "pos_ru_ru_keyboard_right.png")),
                            new ButtonCoreControlInfo("КЛВ?", Path.Combine(path, "pos_ru_ru_keyboard_quest.png")),
        };
                        // Adds the same six shared entries. The list now holds 53 entries, two of
                        // them labelled "КЛВ@" with the same image file.
                        AddDefaultBtn(ref btn, path);
                        // Key "01" is the language digit 0 followed by "1" from capsLock true.
                        keyboards.Add("01", btn);

                        // This is the set for key "00", language 0 with capsLock false. It uses
                        // lowercase Latin labels whose images are the "_low" files, and its first
                        // group is digits. "КЛВUP" opens the last group, where the caps-on sets
                        // have "КЛВDOWN". That group ends with comma, point and slash instead of
                        // the left and right entries of sets "0" and "01".
                        btn = new()
                        {
                            new ButtonCoreControlInfo("КЛВ1", Path.Combine(path, "pos_ru_ru_keyboard_1.png")),
                            new ButtonCoreControlInfo("КЛВ2", Path.Combine(path, "pos_ru_ru_keyboard_2.png")),
                            new ButtonCoreControlInfo("КЛВ3", Path.Combine(path, "pos_ru_ru_keyboard_3.png")),
                            new ButtonCoreControlInfo("КЛВ4", Path.Combine(path, "pos_ru_ru_keyboard_4.png")),
                            new ButtonCoreControlInfo("КЛВ5", Path.Combine(path, "pos_ru_ru_keyboard_5.png")),
                            new ButtonCoreControlInfo("КЛВ6", Path.Combine(path, "pos_ru_ru_keyboard_6.png")),
                            new ButtonCoreControlInfo("КЛВ7", Path.Combine(path, "pos_ru_ru_keyboard_7.png")),
                            new ButtonCoreControlInfo("КЛВ8", Path.Combine(path, "pos_ru_ru_keyboard_8.png")),
                            new ButtonCoreControlInfo("КЛВ9", Path.Combine(path, "pos_ru_ru_keyboard_9.png")),
                            new ButtonCoreControlInfo("КЛВ0", Path.Combine(path, "pos_ru_ru_keyboard_0.png")),
                            new ButtonCoreControlInfo("КЛВ-", Path.Combine(path, "pos_ru_ru_keyboard_minus.png")),
                            new ButtonCoreControlInfo("КЛВ=", Path.Combine(path, "pos_ru_ru_keyboard_eq.png")),

                            new ButtonCoreControlInfo("КЛВq", Path.Combine(path, "pos_ru_ru_keyboard_q_low.png")),
                            new ButtonCoreControlInfo("КЛВw", Path.Combine(path, "pos_ru_ru_keyboard_w_low.png")),
                            new ButtonCoreControlInfo("КЛВe", Path.Combine(path, "pos_ru_ru_keyboard_e_low.png")),
                            new ButtonCoreControlInfo("КЛВr", Path.Combine(path, "pos_ru_ru_keyboard_r_low.png")),
                            new ButtonCoreControlInfo("КЛВt", Path.Combine(path, "pos_ru_ru_keyboard_t_low.png")),
                            new ButtonCoreControlInfo("КЛВy", Path.Combine(path, "pos_ru_ru_keyboard_y_low.png")),
                            new ButtonCoreControlInfo("КЛВu", Path.Combine(path, "pos_ru_ru_keyboard_u_low.png")),
                            new ButtonCoreControlInfo("КЛВi", Path.Combine(path, "pos_ru_ru_keyboard_i_low.png")),
                            new ButtonCoreControlInfo("КЛВo", Path.Combine(path, "pos_ru_ru_keyboard_o_low.png")),
                            new ButtonCoreControlInfo("КЛВp", Path.Combine(path, "pos_ru_ru_keyboard_p_low.png")),
                            new ButtonCoreControlInfo("КЛВ[", Path.Combine(path, "pos_ru_ru_keyboard_qLeft.png")),
                            new ButtonCoreControlInfo("КЛВ]", Path.Combine(path, "pos_ru_ru_keyboard_qRight.png")),

                            new ButtonCoreControlInfo("КЛВa", Path.Combine(path, "pos_ru_ru_keyboard_a_low.png")),
                            new ButtonCoreControlInfo("КЛВs", Path.Combine(path, "pos_ru_ru_keyboard_s_low.png")),
                            new ButtonCoreControlInfo("КЛВd", Path.Combine(path, "pos_ru_ru_keyboard_d_low.png")),
                            new ButtonCoreControlInfo("КЛВf", Path.Combine(path, "pos_ru_ru_keyboard_f_low.png")),
                            new ButtonCoreControlInfo("КЛВg", Path.Combine(path, "pos_ru_ru_keyboard_g_low.png")),
                            new ButtonCoreControlInfo("КЛВh", Path.Combine(path, "pos_ru_ru_keyboard_h_low.png")),
                            new ButtonCoreControlInfo("КЛВj", Path.Combine(path, "pos_ru_ru_keyboard_j_low.png")),
                            new ButtonCoreControlInfo("КЛВk", Path.Combine(path, "pos_ru_ru_keyboard_k_low.png")),
                            new ButtonCoreControlInfo("КЛВl", Path.Combine(path, "pos_ru_ru_keyboard_l_low.png")),
                            new ButtonCoreControlInfo("КЛВ;", Path.Combine(path, "pos_ru_ru_keyboard_simpz.png")),
                            new ButtonCoreControlInfo("КЛВ|", Path.Combine(path, "pos_ru_ru_keyboard_line.png")),
                            new ButtonCoreControlInfo("КЛВESC", Path.Combine(path, "pos_ru_ru_keyboard_esc.png")),

                            new ButtonCoreControlInfo("КЛВUP", Path.Combine(path, "pos_ru_ru_keyboard_up.png")),
                            new ButtonCoreControlInfo("КЛВz", Path.Combine(path, "pos_ru_ru_keyboard_z_low.png")),
                            new ButtonCoreControlInfo("КЛВx", Path.Combine(path, "pos_ru_ru_keyboard_x_low.png")),
                            new ButtonCoreControlInfo("КЛВc", Path.Combine(path, "pos_ru_ru_keyboard_c_low.png")),
                            new ButtonCoreControlInfo("КЛВv", Path.Combine(path, "pos_ru_ru_keyboard_v_low.png")),
                            new ButtonCoreControlInfo("КЛВb", Path.Combine(path, "pos_ru_ru_keyboard_b_low.png")),
                            new ButtonCoreControlInfo("КЛВn", Path.Combine(path, "pos_ru_ru_keyboard_n_low.png")),
                            new ButtonCoreControlInfo("КЛВm", Path.Combine(path, "pos_ru_ru_keyboard_m_low.png")),
                            new ButtonCoreControlInfo("КЛВ,", Path.Combine(path, "pos_ru_ru_keyboard_zpt.png")),
                            new ButtonCoreControlInfo("КЛВ.", Path.Combine(path, "pos_ru_ru_keyboard_point.png")),
                            new ButtonCoreControlInfo("КЛВ/", Path.Combine(path, "pos_ru_ru_keyboard_slesh.png")),

        };
                        // Adds the six shared entries, bringing this set to 53 entries like the
                        // others.
                        AddDefaultBtn(ref btn, path);
                        // Key "00" is language 0 followed by "0" from capsLock false. It has to
                        // differ from "0", which is why the constructor turns null into "" rather
                        // than into "0".
                        keyboards.Add("00", btn);

                        // This is the set for key "1", language 1 with capsLock null: digits and
                        // Cyrillic capitals. Several Cyrillic labels reuse the image files of
                        // Latin capitals. For example, "КЛВК" points at pos_ru_ru_keyboard_K.png
                        // and "КЛВС" at pos_ru_ru_keyboard_C.png, so changing one of those files
                        // changes both layouts. The last group opens with "КЛВ." and closes with
                        // "КЛВ,".
                        btn = new()
                        {
                            new ButtonCoreControlInfo("КЛВ1", Path.Combine(path, "pos_ru_ru_keyboard_1.png")),
                            new ButtonCoreControlInfo("КЛВ2", Path.Combine(path, "pos_ru_ru_keyboard_2.png")),
                            new ButtonCoreControlInfo("КЛВ3", Path.Combine(path, "pos_ru_ru_keyboard_3.png")),
                            new ButtonCoreControlInfo("КЛВ4", Path.Combine(path, "pos_ru_ru_keyboard_4.png")),
                            new ButtonCoreControlInfo("КЛВ5", Path.Combine(path, "pos_ru_ru_keyboard_5.png")),
                            new ButtonCoreControlInfo("КЛВ6", Path.Combine(path, "pos_ru_ru_keyboard_6.png")),
                            new ButtonCoreControlInfo("КЛВ7", Path.Combine(path, "pos_ru_ru_keyboard_7.png")),
                            new ButtonCoreControlInfo("КЛВ8", Path.Combine(path, "pos_ru_ru_keyboard_8.png")),
                            new ButtonCoreControlInfo("КЛВ9", Path.Combine(path, "pos_ru_ru_keyboard_9.png")),
                            new ButtonCoreControlInfo("КЛВ0", Path.Combine(path, "pos_ru_ru_keyboard_0.png")),
                            new ButtonCoreControlInfo("КЛВ-", Path.Combine(path, "pos_ru_ru_keyboard_minus.png")),
                            new ButtonCoreControlInfo("КЛВ=", Path.Combine(path, "pos_ru_ru_keyboard_eq.png")),

                            new ButtonCoreControlInfo("КЛВЙ", Path.Combine(path, "pos_ru_ru_keyboard_ii_ru.png")),
                            new ButtonCoreControlInfo("КЛВЦ", Path.Combine(path, "pos_ru_ru_keyboard_c_RU.png")),
                            new ButtonCoreControlInfo("КЛВУ", Path.Combine(path, "pos_ru_ru_keyboard_U_RU.png")),
                            new ButtonCoreControlInfo("КЛВК", Path.Combine(path, "pos_ru_ru_keyboard_K.png")),
                            new ButtonCoreControlInfo("КЛВЕ", Path.Combine(path, "pos_ru_ru_keyboard_E.png")),
                            new ButtonCoreControlInfo("КЛВН", Path.Combine(path, "pos_ru_ru_keyboard_H.png")),
                            new ButtonCoreControlInfo("КЛВГ", Path.Combine(path, "pos_ru_ru_keyboard_g_RU.png")),
                            new ButtonCoreControlInfo("КЛВШ", Path.Combine(path, "pos_ru_ru_keyboard_she_RU.png")),
                            new ButtonCoreControlInfo("КЛВЩ", Path.Combine(path, "pos_ru_ru_keyboard_sh_RU.png")),
                            new ButtonCoreControlInfo("КЛВЗ", Path.Combine(path, "pos_ru_ru_keyboard_z_RU.png")),
                            new ButtonCoreControlInfo("КЛВХ", Path.Combine(path, "pos_ru_ru_keyboard_X.png")),
                            new ButtonCoreControlInfo("КЛВЪ", Path.Combine(path, "pos_ru_ru_keyboard_28_RU.png")),

                            new ButtonCoreControlInfo("КЛВФ", Path.Combine(path, "pos_ru_ru_keyboard_F_RU.png")),
                            new ButtonCoreControlInfo("КЛВЫ", Path.Combine(path, "pos_ru_ru_keyboard_29_RU.png")),
                            new ButtonCoreControlInfo("КЛВВ", Path.Combine(path, "pos_ru_ru_keyboard_B.png")),
                            new ButtonCoreControlInfo("КЛВА", Path.Combine(path, "pos_ru_ru_keyboard_A.png")),
                            new ButtonCoreControlInfo("КЛВП", Path.Combine(path, "pos_ru_ru_keyboard_p_RU.png")),
                            new ButtonCoreControlInfo("КЛВР", Path.Combine(path, "pos_ru_ru_keyboard_P.png")),
                            new ButtonCoreControlInfo("КЛВО", Path.Combine(path, "pos_ru_ru_keyboard_O.png")),
                            new ButtonCoreControlInfo("КЛВЛ", Path.Combine(path, "pos_ru_ru_keyboard_l_RU.png")),
                            new ButtonCoreControlInfo("КЛВД", Path.Combine(path, "pos_ru_ru_keyboard_d_RU.png")),
                            new ButtonCoreControlInfo("КЛВЖ", Path.Combine(path, "pos_ru_ru_keyboard_zh_RU.png")),
                            new ButtonCoreControlInfo("КЛВЭ", Path.Combine(path, "pos_ru_ru_keyboard_31_RU.png")),
                            new ButtonCoreControlInfo("КЛВESC", Path.Combine(path, "pos_ru_ru_keyboard_esc.png")),

                            new ButtonCoreControlInfo("КЛВ.", Path.Combine(path, "pos_ru_ru_keyboard_point.png")),
                            new ButtonCoreControlInfo("КЛВЯ", Path.Combine(path, "pos_ru_ru_keyboard_ya_RU.png")),
                            new ButtonCoreControlInfo("КЛВЧ", Path.Combine(path, "pos_ru_ru_keyboard_che_RU.png")),
                            new ButtonCoreControlInfo("КЛВС", Path.Combine(path, "pos_ru_ru_keyboard_C.png")),
                            new ButtonCoreControlInfo("КЛВМ", Path.Combine(path, "pos_ru_ru_keyboard_M.png")),
                            new ButtonCoreControlInfo("КЛВИ", Path.Combine(path, "pos_ru_ru_keyboard_i_RU.png")),
                            new ButtonCoreControlInfo("КЛВТ", Path.Combine(path, "pos_ru_ru_keyboard_T.png")),
                            new ButtonCoreControlInfo("КЛВЬ", Path.Combine(path, "pos_ru_ru_keyboard_30_RU.png")),
                            new ButtonCoreControlInfo("КЛВБ", Path.Combine(path, "pos_ru_ru_keyboard_b_RU.png")),
                            new ButtonCoreControlInfo("КЛВЮ", Path.Combine(path, "pos_ru_ru_keyboard_iu_RU.png")),
                            new ButtonCoreControlInfo("КЛВ,", Path.Combine(path, "pos_ru_ru_keyboard_zpt.png")),
        };
                        // Adds the six shared entries to the Cyrillic capital set.
                        AddDefaultBtn(ref btn, path);
                        // Key "1" is reached only with language 1 and capsLock null, because null
                        // adds no suffix.
                        keyboards.Add("1", btn);

                        // This is the set for key "11", language 1 with capsLock true. The first
                        // group holds symbols such as "КЛВ№", "КЛВ~" and "КЛВ?" in place of
                        // digits. The letter groups are the same Cyrillic capitals as set "1", and
                        // the last group opens with "КЛВDOWN", as in set "01". Like set "01", it
                        // already lists "КЛВ@" and gets that label again from the shared entries.
                        btn = new()
                        {
                            new ButtonCoreControlInfo("КЛВ!", Path.Combine(path, "pos_ru_ru_keyboard_sim1.png")),
                            new ButtonCoreControlInfo("КЛВ@", Path.Combine(path, "pos_ru_ru_keyboard_sim2.png")),
                            new ButtonCoreControlInfo("КЛВ№", Path.Combine(path, "pos_ru_ru_keyboard_simN.png")),
                            new ButtonCoreControlInfo("КЛВ;", Path.Combine(path, "pos_ru_ru_keyboard_simpz.png")),
                            new ButtonCoreControlInfo("КЛВ~", Path.Combine(path, "pos_ru_ru_keyboard_sim0.png")),
                            new ButtonCoreControlInfo("КЛВ:", Path.Combine(path, "pos_ru_ru_keyboard_simpp.png")),
                            new ButtonCoreControlInfo("КЛВ?", Path.Combine(path, "pos_ru_ru_keyboard_quest.png")),
                            new ButtonCoreControlInfo("КЛВ*", Path.Combine(path, "pos_ru_ru_keyboard_sim8.png")),
                            new ButtonCoreControlInfo("КЛВ(", Path.Combine(path, "pos_ru_ru_keyboard_stLeft.png")),
                            new ButtonCoreControlInfo("КЛВ)", Path.Combine(path, "pos_ru_ru_keyboard_stRight.png")),
                            new ButtonCoreControlInfo("КЛВ_", Path.Combine(path, "pos_ru_ru_keyboard_under.png")),
                            new ButtonCoreControlInfo("КЛВ+", Path.Combine(path, "pos_ru_ru_keyboard_plus.png")),

                            new ButtonCoreControlInfo("КЛВЙ", Path.Combine(path, "pos_ru_ru_keyboard_ii_ru.png")),
                            new ButtonCoreControlInfo("КЛВЦ", Path.Combine(path, "pos_ru_ru_keyboard_c_RU.png")),
                            new ButtonCoreControlInfo("КЛВУ", Path.Combine(path, "pos_ru_ru_keyboard_U_RU.png")),
                            new ButtonCoreControlInfo("КЛВК", Path.Combine(path, "pos_ru_ru_keyboard_K.png")),
                            new ButtonCoreControlInfo("КЛВЕ", Path.Combine(path, "pos_ru_ru_keyboard_E.png")),
                            new ButtonCoreControlInfo("КЛВН", Path.Combine(path, "pos_ru_ru_keyboard_H.png")),
                            new ButtonCoreControlInfo("КЛВГ", Path.Combine(path, "pos_ru_ru_keyboard_g_RU.png")),
                            new ButtonCoreControlInfo("КЛВШ", Path.Combine(path, "pos_ru_ru_keyboard_she_RU.png")),
                            new ButtonCoreControlInfo("КЛВЩ", Path.Combine(path, "pos_ru_ru_keyboard_sh_RU.png")),
                            new ButtonCoreControlInfo("КЛВЗ", Path.Combine(path, "pos_ru_ru_keyboard_z_RU.png")),
                            new ButtonCoreControlInfo("КЛВХ", Path.Combine(path, "pos_ru_ru_keyboard_X.png")),
                            new ButtonCoreControlInfo("КЛВЪ", Path.Combine(path, "pos_ru_ru_keyboard_28_RU.png")),

                            new ButtonCoreControlInfo("КЛВФ", Path.Combine(path, "pos_ru_ru_keyboard_F_RU.png")),
                            new ButtonCoreControlInfo("КЛВЫ", Path.Combine(path, "pos_ru_ru_keyboard_29_RU.png")),
                            new ButtonCoreControlInfo("КЛВВ", Path.Combine(path, "pos_ru_ru_keyboard_B.png")),
                            new ButtonCoreControlInfo("КЛВА", Path.Combine(path, "pos_ru_ru_keyboard_A.png")),
                            new ButtonCoreControlInfo("КЛВП", Path.Combine(path, "pos_ru_ru_keyboard_p_RU.png")),
                            new ButtonCoreControlInfo("КЛВР", Path.Combine(path, "pos_ru_ru_keyboard_P.png")),
                            new ButtonCoreControlInfo("КЛВО", Path.Combine(path, "pos_ru_ru_keyboard_O.png")),
                            new ButtonCoreControlInfo("КЛВЛ", Path.Combine(path, "pos_ru_ru_keyboard_l_RU.png")),
                            new ButtonCoreControlInfo("КЛВД", Path.Combine(path, "pos_ru_ru_keyboard_d_RU.png")),
                            new ButtonCoreControlInfo("КЛВЖ", Path.Combine(path, "pos_ru_ru_keyboard_zh_RU.png")),
                            new ButtonCoreControlInfo("КЛВЭ", Path.Combine(path, "pos_ru_ru_keyboard_31_RU.png")),
                            new ButtonCoreControlInfo("КЛВESC", Path.Combine(path, "pos_ru_ru_keyboard_esc.png")),

                            new ButtonCoreControlInfo("КЛВDOWN", Path.Combine(path, "pos_ru_ru_keyboard_dn.png")),
                            new ButtonCoreControlInfo("КЛВЯ", Path.Combine(path, "pos_ru_ru_keyboard_ya_RU.png")),
                            new ButtonCoreControlInfo("КЛВЧ", Path.Combine(path, "pos_ru_ru_keyboard_che_RU.png")),
                            new ButtonCoreControlInfo("КЛВС", Path.Combine(path, "pos_ru_ru_keyboard_C.png")),
                            new ButtonCoreControlInfo("КЛВМ", Path.Combine(path, "pos_ru_ru_keyboard_M.png")),
                            new ButtonCoreControlInfo("КЛВИ", Path.Combine(path, "pos_ru_ru_keyboard_i_RU.png")),
                            new ButtonCoreControlInfo("КЛВТ", Path.Combine(path, "pos_ru_ru_keyboard_T.png")),
                            new ButtonCoreControlInfo("КЛВЬ", Path.Combine(path, "pos_ru_ru_keyboard_30_RU.png")),
                            new ButtonCoreControlInfo("КЛВБ", Path.Combine(path, "pos_ru_ru_keyboard_b_RU.png")),
                            new ButtonCoreControlInfo("КЛВЮ", Path.Combine(path, "pos_ru_ru_keyboard_iu_RU.png")),
                            new ButtonCoreControlInfo("КЛВ,", Path.Combine(path, "pos_ru_ru_keyboard_zpt.png")),
        };
                        // Adds the six shared entries, which again include a second "КЛВ@".
                        AddDefaultBtn(ref btn, path);
                        // Key "11" is language 1 followed by "1" from capsLock true.
                        keyboards.Add("11", btn);

                        // This is the set for key "10", language 1 with capsLock false: digits and
                        // lowercase Cyrillic labels. Most labels point at numbered "_low" images,
                        // while some reuse Latin lowercase files, such as "КЛВу" with
                        // pos_ru_ru_keyboard_y_low.png and "КЛВр" with
                        // pos_ru_ru_keyboard_p_low.png. The last group opens with "КЛВUP", as in
                        // set "00", and ends with "КЛВ.".
                        btn = new()
                        {
                            new ButtonCoreControlInfo("КЛВ1", Path.Combine(path, "pos_ru_ru_keyboard_1.png")),
                            new ButtonCoreControlInfo("КЛВ2", Path.Combine(path, "pos_ru_ru_keyboard_2.png")),
                            new ButtonCoreControlInfo("КЛВ3", Path.Combine(path, "pos_ru_ru_keyboard_3.png")),
                            new ButtonCoreControlInfo("КЛВ4", Path.Combine(path, "pos_ru_ru_keyboard_4.png")),
                            new ButtonCoreControlInfo("КЛВ5", Path.Combine(path, "pos_ru_ru_keyboard_5.png")),
                            new ButtonCoreControlInfo("КЛВ6", Path.Combine(path, "pos_ru_ru_keyboard_6.png")),
                            new ButtonCoreControlInfo("КЛВ7", Path.Combine(path, "pos_ru_ru_keyboard_7.png")),
                            new ButtonCoreControlInfo("КЛВ8", Path.Combine(path, "pos_ru_ru_keyboard_8.png")),
                            new ButtonCoreControlInfo("КЛВ9", Path.Combine(path, "pos_ru_ru_keyboard_9.png")),
                            new ButtonCoreControlInfo("КЛВ0", Path.Combine(path, "pos_ru_ru_keyboard_0.png")),
                            new ButtonCoreControlInfo("КЛВ-", Path.Combine(path, "pos_ru_ru_keyboard_minus.png")),
                            new ButtonCoreControlInfo("КЛВ=", Path.Combine(path, "pos_ru_ru_keyboard_eq.png")),

                            new ButtonCoreControlInfo("КЛВй", Path.Combine(path, "pos_ru_ru_keyboard_10_low.png")),
                            new ButtonCoreControlInfo("КЛВц", Path.Combine(path, "pos_ru_ru_keyboard_23_low.png")),
                            new ButtonCoreControlInfo("КЛВу", Path.Combine(path, "pos_ru_ru_keyboard_y_low.png")),
                            new ButtonCoreControlInfo("КЛВк", Path.Combine(path, "pos_ru_ru_keyboard_11_low.png")),
                            new ButtonCoreControlInfo("КЛВе", Path.Combine(path, "pos_ru_ru_keyboard_e_low.png")),
                            new ButtonCoreControlInfo("КЛВн", Path.Combine(path, "pos_ru_ru_keyboard_14_low.png")),
                            new ButtonCoreControlInfo("КЛВг", Path.Combine(path, "pos_ru_ru_keyboard_04_low.png")),
                            new ButtonCoreControlInfo("КЛВш", Path.Combine(path, "pos_ru_ru_keyboard_25_low.png")),
                            new ButtonCoreControlInfo("КЛВщ", Path.Combine(path, "pos_ru_ru_keyboard_26_low.png")),
                            new ButtonCoreControlInfo("КЛВз", Path.Combine(path, "pos_ru_ru_keyboard_08_low.png")),
                            new ButtonCoreControlInfo("КЛВх", Path.Combine(path, "pos_ru_ru_keyboard_x_low.png")),
                            new ButtonCoreControlInfo("КЛВъ", Path.Combine(path, "pos_ru_ru_keyboard_27_low.png")),

                            new ButtonCoreControlInfo("КЛВф", Path.Combine(path, "pos_ru_ru_keyboard_21_low.png")),
                            new ButtonCoreControlInfo("КЛВы", Path.Combine(path, "pos_ru_ru_keyboard_28_low.png")),
                            new ButtonCoreControlInfo("КЛВв", Path.Combine(path, "pos_ru_ru_keyboard_03_low.png")),
                            new ButtonCoreControlInfo("КЛВа", Path.Combine(path, "pos_ru_ru_keyboard_A_low.png")),
                            new ButtonCoreControlInfo("КЛВп", Path.Combine(path, "pos_ru_ru_keyboard_16_low.png")),
                            new ButtonCoreControlInfo("КЛВр", Path.Combine(path, "pos_ru_ru_keyboard_p_low.png")),
                            new ButtonCoreControlInfo("КЛВо", Path.Combine(path, "pos_ru_ru_keyboard_o_low.png")),
                            new ButtonCoreControlInfo("КЛВл", Path.Combine(path, "pos_ru_ru_keyboard_12_low.png")),
                            new ButtonCoreControlInfo("КЛВд", Path.Combine(path, "pos_ru_ru_keyboard_05_low.png")),
                            new ButtonCoreControlInfo("КЛВж", Path.Combine(path, "pos_ru_ru_keyboard_07_low.png")),
                            new ButtonCoreControlInfo("КЛВэ", Path.Combine(path, "pos_ru_ru_keyboard_30_low.png")),
                            new ButtonCoreControlInfo("КЛВESC", Path.Combine(path, "pos_ru_ru_keyboard_esc.png")),

                            new ButtonCoreControlInfo("КЛВUP", Path.Combine(path, "pos_ru_ru_keyboard_up.png")),
                            new ButtonCoreControlInfo("КЛВя", Path.Combine(path, "pos_ru_ru_keyboard_32_low.png")),
                            new ButtonCoreControlInfo("КЛВч", Path.Combine(path, "pos_ru_ru_keyboard_24_low.png")),
                            new ButtonCoreControlInfo("КЛВс", Path.Combine(path, "pos_ru_ru_keyboard_c_low.png")),
                            new ButtonCoreControlInfo("КЛВм", Path.Combine(path, "pos_ru_ru_keyboard_13_low.png")),
                            new ButtonCoreControlInfo("КЛВи", Path.Combine(path, "pos_ru_ru_keyboard_09_low.png")),
                            new ButtonCoreControlInfo("КЛВт", Path.Combine(path, "pos_ru_ru_keyboard_19_low.png")),
                            new ButtonCoreControlInfo("КЛВь", Path.Combine(path, "pos_ru_ru_keyboard_29_low.png")),
                            new ButtonCoreControlInfo("КЛВб", Path.Combine(path, "pos_ru_ru_keyboard_02_low.png")),
                            new ButtonCoreControlInfo("КЛВю", Path.Combine(path, "pos_ru_ru_keyboard_31_low.png")),
                            new ButtonCoreControlInfo("КЛВ.", Path.Combine(path, "pos_ru_ru_keyboard_point.png"))
        };
                        // Adds the six shared entries to the last set.
                        AddDefaultBtn(ref btn, path);
                        // "10" is the last of the six keys. After this Add the dictionary holds
                        // six sets, and both Count checks at the top of the method skip every
                        // later build.
                        keyboards.Add("10", btn);
                    }
                }
            }
        }

        /// <summary>
        /// The key is the language number followed by the caps suffix, and the value is the ordered
        /// button list for that key. The field is static and readonly: the reference never changes,
        /// and its contents are filled once, so all instances in the process share these six lists.
        /// The initializer runs before the field is first used, so its place after the methods that
        /// read it does not matter. The same object also serves as the lock for the build.
        /// </summary>
        private static readonly Dictionary<string, List<IButtonCoreControlInfo>> keyboards = new();

        /// <summary>
        /// Adds the six entries shared by every set to the end of the given list. The list is
        /// changed in place and btns is never reassigned, so the caller's btn still points at the
        /// same list afterwards. Image paths are joined to path the same way as in the caller, so a
        /// null path throws ArgumentNullException here as well.
        /// </summary>
        private static void AddDefaultBtn(ref List<IButtonCoreControlInfo> btns, string path)
        {
            // The six entries are always added in this order: enter, ENGRUS, clear, space, "@",
            // backspace. Their positions relative to each other are therefore the same in all six
            // lists.
            btns.Add(new ButtonCoreControlInfo("КЛВENTER", Path.Combine(path, "pos_ru_ru_keyboard_DONE.png")));
            // "КЛВENGRUS" is added to every set, so each layout carries this entry whichever
            // language and caps key was chosen.
            btns.Add(new ButtonCoreControlInfo("КЛВENGRUS", Path.Combine(path, "pos_ru_ru_keyboard_engrus.png")));
            // "КЛВCLEAR" is added to every set at zero-based index 49, right after the two entries
            // above it.
            btns.Add(new ButtonCoreControlInfo("КЛВCLEAR", Path.Combine(path, "pos_ru_ru_keyboard_clear.png")));
            // "КЛВSPACE" sits at index 50 in each set. Keys "0" through "10" all get it only from
            // here, since no set lists it among its own entries.
            btns.Add(new ButtonCoreControlInfo("КЛВSPACE", Path.Combine(path, "pos_ru_ru_keyboard_SPACE.png")));
            // This "КЛВ@" uses the same image file as the "КЛВ@" already listed in sets "01" and
            // "11". Those two sets therefore end with two entries that have the same label and
            // image, while the other four have it once.
            btns.Add(new ButtonCoreControlInfo("КЛВ@", Path.Combine(path, "pos_ru_ru_keyboard_sim2.png")));
            // This is the last entry added, so the final element of each of the six lists is
            // "КЛВBACKSPACE", at zero-based index 52.
            btns.Add(new ButtonCoreControlInfo("КЛВBACKSPACE", Path.Combine(path, "pos_ru_ru_keyboard_BACKSPACE.png")));
        }
    }
}
