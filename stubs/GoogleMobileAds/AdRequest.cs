// Stand-in for Google Mobile Ads' AdRequest and its Builder: written from this project's callers, not from Google's code.
// A request only keeps what it was given (nothing in the game reads it back).
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        internal List<string> Keywords { get; private set; }
        internal Gender? Gender { get; private set; }
        internal DateTime? Birthday { get; private set; }
        internal bool? TagForChildDirectedTreatment { get; private set; }

        AdRequest(Builder builder)
        {
            Keywords = new List<string>(builder.keywords);
            Gender = builder.gender;
            Birthday = builder.birthday;
            TagForChildDirectedTreatment = builder.childDirected;
        }

        public class Builder
        {
            internal readonly List<string> keywords = new List<string>();
            internal Gender? gender;
            internal DateTime? birthday;
            internal bool? childDirected;

            public Builder AddKeyword(string keyword)
            {
                keywords.Add(keyword);
                return this;
            }

            public Builder SetGender(Gender gender)
            {
                this.gender = gender;
                return this;
            }

            public Builder SetBirthday(DateTime birthday)
            {
                this.birthday = birthday;
                return this;
            }

            public Builder TagForChildDirectedTreatment(bool tagForChildDirectedTreatment)
            {
                childDirected = tagForChildDirectedTreatment;
                return this;
            }

            public AdRequest Build() { return new AdRequest(this); }
        }
    }
}
