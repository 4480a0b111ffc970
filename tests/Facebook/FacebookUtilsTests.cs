/*
 * Tests FacebookUtils and Event without a server: conversion to whole epoch seconds under a
 * culture that writes a comma as its decimal separator, encoding of the query string in
 * MessageURL, and Event.Attending read from rsvp_status.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Web;
using System.Xml;
using facebook;
using Xunit;

namespace Quaderia.Tests.Facebook
{
    public class FacebookUtilsTests
    {
        [Fact]
        public void LocalTimeGoesOutAsWholeEpochSecondsInAnyCulture()
        {
            // The culture is put back in finally, so a failing assert does not leave de-DE set for
            // later tests on this thread.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                // The extra 250 ms checks that fractions are dropped: 1765000000 s plus 0.25 s
                // still goes out as 1765000000, with no comma part.
                DateTime local = FacebookUtils.FacebookToLocalDateTime("1765000000").AddMilliseconds(250);
                Assert.Equal("1765000000", FacebookUtils.LocalToFacebookDateTime(local));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void MessageAddressKeepsSubjectAndMessageWhole()
        {
            string url = FacebookUtils.MessageURL("1002", "KEY", "Lunch & chess", "At 12 #3, bring 2+2");
            // The ampersand, hash, plus and spaces have to be encoded in the URL so that
            // ParseQueryString gives the subject and message back whole.
            var query = HttpUtility.ParseQueryString(url.Substring(url.IndexOf('?')));
            Assert.Equal(new[] { "1002", "KEY", "Lunch & chess", "At 12 #3, bring 2+2" },
                new[] { query["uid"], query["api_key"], query["subject"], query["msg"] });
        }

        [Fact]
        public void EventAttendingFollowsTheUsersAnswer()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<events><event><name>Chess night</name><rsvp_status>declined</rsvp_status></event>" +
                "<event><name>Picnic</name><rsvp_status>attending</rsvp_status></event></events>");
            Assert.False(new Event((XmlElement)doc.DocumentElement.ChildNodes[0]).Attending);
            Assert.True(new Event((XmlElement)doc.DocumentElement.ChildNodes[1]).Attending);
        }
    }
}
