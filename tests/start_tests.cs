/*
 * Checks that the menu opens one levelling MDI child, sets lines_or_levels to 2 and ignores a
 * second click, and that closing resets the value and removes the child.
 */
using Xunit;

namespace pckcsj_student.Tests
{
    public class start_tests : ui
    {
        [Fact]
        public void menu_opens_one_levelling_window_and_closing_frees_it()
        {
            for_levels lv = open_window();
            Assert.Same(main, lv.MdiParent);
            Assert.Equal(2, main.lines_or_levels);
            click(main, "levelsToolStripMenuItem");
            Assert.Single(main.MdiChildren);
            click(lv, "closeToolStripMenuItem");
            Assert.Equal(0, main.lines_or_levels);
            Assert.Empty(main.MdiChildren);
        }
    }
}
