/*
 * Tests MyMemberInfo, a wrapper that holds a PropertyInfo, a FieldInfo, both or neither, using the
 * marked Row and DerivedRow classes as inputs. Each test builds its own wrapper by setting
 * PropertyInfo or FieldInfo directly, so no state is shared between tests. The tests cover
 * attribute lookup through the wrapper, the per-operation answers of GetIgnore, writing values
 * with SetValue, and the reflection answers when one member, both members or neither member is
 * set.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Dapper.Contrib.Extensions;
using Xunit;

namespace BackEnd.Tests
{
    public class Row
    {
        [Column("user_name")]
        public string Name { get; set; }

        [Ignore]
        public string Cache { get; set; }

        [Ignore(IgnoreType.Insert)]
        public int Id { get; set; }

        /// <summary>
        /// Note carries only a non-column attribute, so a field with exactly one attribute can be
        /// told apart from a column-marked one.
        /// </summary>
        [Description("a note")]
        public string Note;

        [Column("visit_count")]
        public int Visits;
    }

    /// <summary>
    /// DerivedRow adds nothing, so members found through it keep Row as DeclaringType while their
    /// ReflectedType becomes DerivedRow.
    /// </summary>
    public class DerivedRow : Row
    {
    }

    public class MyMemberInfoTests
    {
        [Fact]
        public void ColumnOnAPropertyOrFieldIsFoundThroughTheWrapper()
        {
            var named = new MyMemberInfo { PropertyInfo = typeof(Row).GetProperty("Name") };
            var namedField = new MyMemberInfo { FieldInfo = typeof(Row).GetField("Visits") };
            // Cache has an Ignore mark but no Column, so it is the negative case for both
            // GetCustomAttributes and IsDefined.
            var plain = new MyMemberInfo { PropertyInfo = typeof(Row).GetProperty("Cache") };

            var column = Assert.IsType<ColumnAttribute>(Assert.Single(named.GetCustomAttributes(typeof(ColumnAttribute), true)));
            Assert.Equal("user_name", column.Name);
            var fieldColumn = Assert.IsType<ColumnAttribute>(Assert.Single(namedField.GetCustomAttributes(typeof(ColumnAttribute), true)));
            Assert.Equal("visit_count", fieldColumn.Name);
            Assert.True(named.IsDefined(typeof(ColumnAttribute), true));
            Assert.Empty(plain.GetCustomAttributes(typeof(ColumnAttribute), true));
            Assert.False(plain.IsDefined(typeof(ColumnAttribute), true));
        }

        /// <summary>
        /// Cache has a bare Ignore mark, so expecting All for it checks the default type that the
        /// attribute takes.
        /// </summary>
        [Theory]
        [InlineData("Cache", IgnoreType.All)]
        [InlineData("Id", IgnoreType.Insert)]
        public void IgnoreMarkIsReadThroughTheWrapper(string property, IgnoreType expected)
        {
            var member = new MyMemberInfo { PropertyInfo = typeof(Row).GetProperty(property) };

            var ignore = Assert.IsType<IgnoreAttribute>(Assert.Single(member.GetCustomAttributes(typeof(IgnoreAttribute), true)));
            Assert.Equal(expected, ignore.Type);
        }

        [Theory]
        // Setting, then the answer when asked with Select, Insert, Update, All and the combined SelectAndInsert.
        [InlineData(IgnoreType.All, true, true, true, true, true)]
        [InlineData(IgnoreType.Select, true, false, false, true, false)]
        [InlineData(IgnoreType.Insert, false, true, false, true, false)]
        [InlineData(IgnoreType.Update, false, false, true, true, false)]
        [InlineData(IgnoreType.SelectAndInsert, true, true, false, true, false)]
        [InlineData(IgnoreType.SelectAndUpdate, true, false, true, true, false)]
        [InlineData(IgnoreType.InsertAndUpdate, false, true, true, true, false)]
        public void GetIgnoreAnswersPerOperation(IgnoreType setting, bool select, bool insert, bool update, bool all, bool combined)
        {
            // Only IgnoreType is set and no member is wrapped, so GetIgnore answers from the
            // setting alone. Asking with All is true for every setting. Asking with
            // SelectAndInsert is true only when the setting is All; for example, the setting
            // SelectAndInsert itself answers false.
            var member = new MyMemberInfo { IgnoreType = setting };

            Assert.Equal(
                new[] { select, insert, update, all, combined },
                new[] { IgnoreType.Select, IgnoreType.Insert, IgnoreType.Update, IgnoreType.All, IgnoreType.SelectAndInsert }.Select(member.GetIgnore));
        }

        [Fact]
        public void SetValueWritesThroughAPropertyOrAFieldAndNothingWhenEmpty()
        {
            var row = new Row();

            new MyMemberInfo { PropertyInfo = typeof(Row).GetProperty("Name") }.SetValue(row, "Ada");
            new MyMemberInfo { FieldInfo = typeof(Row).GetField("Note") }.SetValue(row, "first");
            // A wrapper with neither member set must accept the call without throwing and must
            // write nothing; the null Cache below shows that "lost" reached no member.
            new MyMemberInfo().SetValue(row, "lost");

            Assert.Equal("Ada", row.Name);
            Assert.Equal("first", row.Note);
            Assert.Null(row.Cache);
        }

        [Theory]
        [InlineData("Name", MemberTypes.Property, typeof(ColumnAttribute))]
        [InlineData("Note", MemberTypes.Field, typeof(DescriptionAttribute))]
        public void WrapperAnswersLikeTheWrappedMember(string name, MemberTypes memberType, Type attributeType)
        {
            // Members are looked up through DerivedRow so that the inherited member's
            // DeclaringType and ReflectedType differ.
            var member = memberType == MemberTypes.Property
                ? new MyMemberInfo { PropertyInfo = typeof(DerivedRow).GetProperty(name) }
                : new MyMemberInfo { FieldInfo = typeof(DerivedRow).GetField(name) };

            Assert.Equal(name, member.Name);
            Assert.Equal(memberType, member.MemberType);
            Assert.Equal(typeof(Row), member.DeclaringType);
            Assert.Equal(typeof(DerivedRow), member.ReflectedType);
            // Each chosen member carries exactly one attribute, so the unfiltered lookup must
            // return just that one.
            Assert.IsType(attributeType, Assert.Single(member.GetCustomAttributes(true)));
            Assert.Single(member.GetCustomAttributes(attributeType, true));
            Assert.True(member.IsDefined(attributeType, true));
        }

        [Fact]
        public void PropertyWinsWhenBothAreWrapped()
        {
            // The property comes from Row and the field from DerivedRow, so a ReflectedType of Row
            // below shows that the property answered.
            var member = new MyMemberInfo
            {
                PropertyInfo = typeof(Row).GetProperty("Name"),
                FieldInfo = typeof(DerivedRow).GetField("Note"),
            };
            var row = new Row();

            member.SetValue(row, "Ada");

            Assert.Equal("Name", member.Name);
            Assert.Equal(MemberTypes.Property, member.MemberType);
            Assert.Equal(typeof(Row), member.ReflectedType);
            Assert.True(member.IsDefined(typeof(ColumnAttribute), true));
            Assert.False(member.IsDefined(typeof(DescriptionAttribute), true));
            Assert.Equal("Ada", row.Name);
            Assert.Null(row.Note);
        }

        [Fact]
        public void EmptyWrapperAnswersNullAllAndFalse()
        {
            // An empty wrapper answers null rather than an empty array from both
            // GetCustomAttributes calls, so code that loops over their results must check for null
            // first.
            var member = new MyMemberInfo();

            Assert.Null(member.Name);
            Assert.Equal(MemberTypes.All, member.MemberType);
            Assert.Null(member.DeclaringType);
            Assert.Null(member.ReflectedType);
            Assert.Null(member.GetCustomAttributes(true));
            Assert.Null(member.GetCustomAttributes(typeof(ColumnAttribute), true));
            Assert.False(member.IsDefined(typeof(ColumnAttribute), true));
        }
    }
}
