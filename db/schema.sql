-- Schema of the Core data layer: the tables and columns that src/Entities reads and writes.
-- Ids that the code leaves out of its INSERTs are AUTO_INCREMENT. Page only reads and updates
-- rows, so pages holds one row for each Enums.Page value.

CREATE TABLE pages (
    id INT NOT NULL,
    paragraph1 TEXT,
    paragraph2 TEXT,
    paragraph3 TEXT,
    paragraph4 TEXT,
    paragraph5 TEXT,
    background_image_1 VARCHAR(255),
    background_original_name_1 VARCHAR(255),
    background_image_2 VARCHAR(255),
    background_original_name_2 VARCHAR(255),
    facebook_link VARCHAR(255),
    twitter_link VARCHAR(255),
    instagram_link VARCHAR(255),
    website_link VARCHAR(255),
    email_1 VARCHAR(255),
    email_2 VARCHAR(255),
    email_3 VARCHAR(255),
    file VARCHAR(255),
    file_original_name VARCHAR(255)
);

INSERT INTO pages(id) VALUES (1), (2), (3), (4), (5), (6), (7), (8);

CREATE TABLE media (
    id BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    name VARCHAR(255),
    original_name VARCHAR(255),
    type INT,
    link VARCHAR(255)
);

CREATE TABLE index_slider (
    media_id BIGINT NOT NULL
);

CREATE TABLE about_us_slider (
    media_id BIGINT NOT NULL,
    name VARCHAR(255),
    surname VARCHAR(255),
    role VARCHAR(255),
    paragraph TEXT,
    facebook_link VARCHAR(255),
    twitter_link VARCHAR(255),
    instagram_link VARCHAR(255),
    website_link VARCHAR(255)
);

CREATE TABLE brands (
    id BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    paragraph_title VARCHAR(255),
    paragraph TEXT,
    background_image VARCHAR(255),
    background_original_name VARCHAR(255),
    logo VARCHAR(255),
    logo_original_name VARCHAR(255),
    facebook_link VARCHAR(255),
    twitter_link VARCHAR(255),
    instagram_link VARCHAR(255),
    website_link VARCHAR(255),
    section INT,
    max_width INT,
    max_height INT,
    redirect_link VARCHAR(255)
);

CREATE TABLE branches (
    id BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    address VARCHAR(255),
    short_address VARCHAR(255),
    paragraph TEXT,
    store_info_paragraph TEXT,
    business_hours_paragraph TEXT,
    international_site_link VARCHAR(255),
    facebook_link VARCHAR(255),
    twitter_link VARCHAR(255),
    instagram_link VARCHAR(255),
    image_1 VARCHAR(255),
    image_original_name_1 VARCHAR(255),
    image_2 VARCHAR(255),
    image_original_name_2 VARCHAR(255),
    image_3 VARCHAR(255),
    image_original_name_3 VARCHAR(255),
    image_4 VARCHAR(255),
    image_original_name_4 VARCHAR(255),
    image_5 VARCHAR(255),
    image_original_name_5 VARCHAR(255),
    image_6 VARCHAR(255),
    image_original_name_6 VARCHAR(255),
    image_7 VARCHAR(255),
    image_original_name_7 VARCHAR(255),
    image_8 VARCHAR(255),
    image_original_name_8 VARCHAR(255),
    image_9 VARCHAR(255),
    image_original_name_9 VARCHAR(255),
    image_10 VARCHAR(255),
    image_original_name_10 VARCHAR(255),
    brand_id BIGINT
);

CREATE TABLE brands_branches (
    brand_id BIGINT NOT NULL,
    branch_id BIGINT NOT NULL
);

CREATE TABLE topics (
    id BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    name VARCHAR(255)
);

CREATE TABLE news (
    id BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    background_image VARCHAR(255),
    background_original_name VARCHAR(255),
    title VARCHAR(255),
    publish_date DATETIME,
    short_text TEXT,
    text TEXT,
    is_featured BOOLEAN,
    news_link VARCHAR(255)
);

CREATE TABLE news_topics (
    news_id BIGINT NOT NULL,
    topic_id BIGINT NOT NULL
);

CREATE TABLE awards (
    id BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    image VARCHAR(255),
    image_original_name VARCHAR(255),
    title VARCHAR(255),
    paragraph TEXT
);

CREATE TABLE instagram (
    id BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    link VARCHAR(255),
    caption TEXT,
    text TEXT,
    img_link VARCHAR(255),
    is_video BOOLEAN
);
