/*
 * Checks PinYinConverter's Chinese-to-pinyin helpers and their use in sensitive-word replacement,
 * where Exchange_Word mode 2 writes a word's pinyin and mode 1 its configured replacement.
 */
using Calvito.Base;
using Calvito.WTClass;
using Xunit;
using static Calvito.Tests.TestDb;

namespace Calvito.Tests
{
    [Collection("db")]
    public class PinyinTests
    {
        [Fact]
        public void FullPY_and_FirstPY_use_the_first_reading_and_pass_other_characters_through()
        {
            Assert.Equal("zhongguo", PinYinConverter.FullPY("中国"));
            Assert.Equal("Abzhong!", PinYinConverter.FullPY("Ab中!"));
            // ü is written as v, so 绿 gives lv.
            Assert.Equal("lvse", PinYinConverter.FullPY("绿色"));
            // FirstPY lowercases passed-through Latin letters, unlike FullPY, which keeps Ab as
            // written.
            Assert.Equal("zgab", PinYinConverter.FirstPY("中国AB"));
        }

        [Fact]
        public void FirstPYIndex_gives_each_readings_first_letter_and_Contains_matches_them()
        {
            // Index 1 picks the second character; one first letter is returned per reading, an
            // index past the end gives an empty array, and the Contains flag makes matching
            // case-insensitive.
            string[] letters = PinYinConverter.FirstPYIndex("银行", 1);
            Assert.Equal(new[] { "x", "h", "h" }, letters);
            Assert.Equal(new[] { "A" }, PinYinConverter.FirstPYIndex("A", 0));
            Assert.Empty(PinYinConverter.FirstPYIndex("行", 1));
            Assert.True(letters.Contains("H", true));
            Assert.False(letters.Contains("H", false));
        }

        [Fact]
        public void Exchange_Word_puts_the_sensitive_words_pinyin_or_its_replacement()
        {
            new Api_System().Sensitive_Save("", "妖怪", "精灵", "1");
            Assert.Equal("山里有<ins class=\"docheigh\">yaoguai</ins>", (string)Reply(new Api_Topic().Exchange_Word("2", "山里有妖怪"))["data"]);
            Assert.Equal("山里有<ins class=\"docheigh\">精灵</ins>", (string)Reply(new Api_Topic().Exchange_Word("1", "山里有妖怪"))["data"]);
        }
    }
}
